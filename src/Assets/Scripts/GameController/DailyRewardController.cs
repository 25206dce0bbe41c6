/*
 * Tracks a streak of consecutive play days and a set of per-day reward flags, all stored in
 * MainController's player data. CheckConsecutiveDay compares today with the saved last-play date
 * plus one day. An exact match advances the streak, a later date resets it, and an earlier date
 * leaves it unchanged. The saved date is overwritten with today's short date string in every case.
 * ResetDailyRewards zeroes the streak and marks every flag pending. AreRewardsPendindToCollect
 * scans the flags only up to the streak count.
 */
using UnityEngine;
using System;

public class DailyRewardController
{
	DateTime _lastPlayDate;
    bool 	 _isAlreadyChecked;

    public int CheckConsecutiveDay(){
        DateTime compareDate = Renmera_script.GetDateNow();
		_lastPlayDate = Convert.ToDateTime(MainController.instance.PData.DailyReward_lastPlayDate);

		int result = compareDate.CompareTo(_lastPlayDate.AddDays(1));
        MainController.instance.PData.DailyReward_lastPlayDate = Renmera_script.GetDateNow().ToString("d");

		if (result == 0){

			// Once the streak reaches the flag array length, the next consecutive day restarts it
			// instead of growing it. For example, with length 7 and streak 7, the streak goes back
			// to 0. This keeps the streak from exceeding the array length that
			// AreRewardsPendindToCollect indexes.
			if (MainController.instance.PData.DailyReward_rewardsPending.Length <= MainController.instance.PData.DailyReward_consecutiveDays){
				ResetDailyRewards();
			}else{
				MainController.instance.PData.DailyReward_consecutiveDays++;
			}//if

		}else if(result == 1){
			ResetDailyRewards();
		}//if

		return MainController.instance.PData.DailyReward_consecutiveDays;
	}//CheckConsecutiveDay

	public bool AreRewardsPendindToCollect(){

		for (int i = 0; i < MainController.instance.PData.DailyReward_consecutiveDays; i++){
			if (MainController.instance.PData.DailyReward_rewardsPending[i]){
				return true;
			}//if
		}//for
		return false;
	}//AreRewardsPendindToCollect

	public void ResetDailyRewards(){
		
		MainController.instance.PData.DailyReward_consecutiveDays = 0;
		for (int i = 0; i < MainController.instance.PData.DailyReward_rewardsPending.Length; i++){
			MainController.instance.PData.DailyReward_rewardsPending[i] = true;
		}//for
		_lastPlayDate = Renmera_script.GetDateNow();

	}//ResetDailyRewards

}//DailyRewardController
