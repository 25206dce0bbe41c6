using System.IO;
using UnityEngine;
using Xunit;

// The game's core: MainController's boot and save, Renmera_script's numbers, times and encryption.
public class CoreTests : Game
{
	[Fact]
	public void AFirstStartMakesANewPlayerAndTheGamesSaveIsLoadedOnTheNextStart()
	{
		Boot();
		Assert.False(File.Exists(Path.Combine(DataFolder, "encPlayerInfo.dat")));
		MainController.instance.PData.Profile.userdata.diamonds = 77;
		MainController.instance.PData.Profile.name = "Tycoon";
		MainController.instance.SaveDatFileContent();
		Restart();
		Assert.Equal(77, MainController.instance.PData.Profile.userdata.diamonds);
		Assert.Equal("Tycoon", MainController.instance.PData.Profile.name);
	}

	[Fact]
	public void ASaveThatCannotBeReadGivesANewPlayer()
	{
		File.WriteAllText(Path.Combine(DataFolder, "encPlayerInfo.dat"), "not a save");
		Boot();
		Assert.NotNull(MainController.instance.PData);
		Assert.Equal(new PlayerData().Profile.userdata.diamonds, MainController.instance.PData.Profile.userdata.diamonds);
	}

	[Fact]
	public void TheSplashShowsItsPhrasesFromTheEnglishTexts()
	{
		Boot();
		string phrase = TextAt("/CanvasScreenSplash/LoadingMessage/TxtLoading");
		Assert.False(string.IsNullOrEmpty(phrase));
		Assert.DoesNotContain("RAND_SPLASH_", phrase);
	}

	[Fact]
	public void NiceNumberWritesSmallLargeAndNegativeAmounts()
	{
		Renmera_script.setPrefixes(new[] { "PREFIX_THOUSAND", "PREFIX_MILLION", "PREFIX_BILLION" });
		Assert.Equal("999", Renmera_script.niceNumber(999, false, true));
		Assert.Equal("1,234,567", Renmera_script.niceNumber(1234567, false, true));
		Assert.StartsWith("1.234", Renmera_script.niceNumber(1234567, true));
		Assert.StartsWith("-", Renmera_script.niceNumber(-5, false, true, false, "", true));
		Assert.DoesNotContain("-", Renmera_script.niceNumber(-5, false, true));
	}

	[Fact]
	public void NiceTimeWritesHoursMinutesAndSecondsAndNeverANegativeTime()
	{
		Assert.Equal("00:00:05", Renmera_script.GetNiceTime(5));
		Assert.Equal("26:00:01", Renmera_script.GetNiceTime(26 * 3600 + 1));
		Assert.Equal("00:00:00", Renmera_script.GetNiceTime(-30));
	}

	[Fact]
	public void EncryptedDataComesBackAndATamperedSignatureIsRefused()
	{
		string secret = "{\"jsonID\":\"LEVEL_PIRATES\"}";
		Assert.NotEqual(secret, Renmera_script.encryptData(secret));
		Assert.Equal(secret, Renmera_script.decryptData(Renmera_script.encryptData(secret)));
		string signed = Renmera_script.encryptWithSignature(secret);
		Assert.Equal(secret, Renmera_script.decryptWithSignature(signed));
		char[] chars = signed.ToCharArray();
		chars[10] = chars[10] == 'A' ? 'B' : 'A';
		Assert.Equal(string.Empty, Renmera_script.decryptWithSignature(new string(chars)));
	}
}
