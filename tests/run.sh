#!/usr/bin/env bash
# Builds the game and runs the tests; the last line printed is "N passed, N failed".
cd "$(dirname "$0")/.."
rm -rf tests/TestResults
dotnet test tests/Tests.csproj --logger "trx;LogFileName=results.trx" --results-directory tests/TestResults
rc=$?
trx=tests/TestResults/results.trx
if [ -f "$trx" ]; then
	counters=$(grep -o '<Counters [^>]*>' "$trx")
	passed=$(echo "$counters" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*')
	failed=$(echo "$counters" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
	echo "${passed:-0} passed, ${failed:-0} failed"
else
	echo "0 passed, 1 failed"
	rc=1
fi
exit $rc
