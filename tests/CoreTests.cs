/*
 * Each test works in the Game base's DataFolder and boots MainController: one saves a changed
 * profile and restarts, one boots over a save file that holds plain text, and one reads the
 * splash's loading phrase.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The game's core: MainController's boot and save, the splash's texts.
public class CoreTests : Game
{
	[Fact]
	public void AFirstStartMakesANewPlayerAndTheGamesSaveIsLoadedOnTheNextStart()
	{
		Boot();
		// No save file exists right after a first boot; SaveDatFileContent writes the file that
		// the restart reads back.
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
		// The expected count comes from a fresh PlayerData, so the test holds whatever the default
		// diamonds are.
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

}
