using UnityEngine;
using Xunit;

// The home tutorial's first steps as the home controller shows them, and the business objective (/Canvas/Quest).
public class TutorialTests : Game
{
	const string Steps = "/Tutorial_script/Background/";
	static AccountManager_Script Home { get { return AccountManager_Script.instance; } }
	static Tutorial_script Tutorial { get { return Tutorial_script.instance; } }


	// The step's panel open (the tutorial shown), then the tap on BUTTON.
	void TapWhenShown(int step, string button)
	{
		// Both the tutorial and the step's BUTTON must be shown within 3 seconds; the message
		// names the step that failed.
		Assert.True(RunUntil(() => Tutorial.IsActive() && Active(Steps + "Tutorial" + step + "Panel/" + button), 3f), "step " + step);
		Run("wait 0.2", "tap " + Steps + "Tutorial" + step + "Panel/" + button);   // a player's moment to tap
	}

	[Fact]
	public void AFreshPlayerIsLedFromTheComicAndFirstDollarsToTheUpgradeBusinessManagerMultiplierAndMenu()
	{
		Boot();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		// the first room's one-second cycle shortened, as the steps wait for it
		Home.ArrGenerators[0].CurrentTime = 0.2;
		// Recomputed after the change to CurrentTime, so the shorter cycle is the one used.
		Home.ArrGeneratorsScript[0].CalWorkCycleTime();
		Run(Play);
		// the intro comic's two pages, then the first step
		Assert.True(Active("/CanvasScreenComicIntro/_page1GO"));
		Assert.Equal(Language.GetText("COMIC_INTRO_PAGE_1_VIGNETTE_1_1"), TextAt("/CanvasScreenComicIntro/_page1_Vignette1_Bubble1Text"));
		Run("wait 0.6");
		// The tutorial stays hidden while the comic is open, even after 0.6 seconds.
		Assert.False(Tutorial.IsActive());
		Run("tap /CanvasScreenComicIntro/_myNextButton");
		Assert.True(RunUntil(() => Active("/CanvasScreenComicIntro/_page2GO"), 2f));
		Run("tap /CanvasScreenComicIntro/_myNextButton");
		Assert.False(Active("/CanvasScreenComicIntro"));
		TapWhenShown(1, "PlayButton");

		// step 2: the first room tapped four times, its text changing between the cycles
		Assert.True(RunUntil(() => Tutorial.IsActive(), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP2_MSG1", Language.GetText("BUSINESS_WORLD_0_0_NAME")), TextAt(Steps + "Tutorial2Panel/Popup/Text"));
		TapWhenShown(2, "TutorialAction");
		Assert.True(Active(Steps + "SubStepBlockingPanel"));   // while the room works
		Assert.False(Active(Steps + "Tutorial2Panel"));
		// The panel comes back only after the room's cycle, which takes 0.2 seconds here.
		Assert.True(RunUntil(() => Active(Steps + "Tutorial2Panel"), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP2_MSG2"), TextAt(Steps + "Tutorial2Panel/Popup/Text"));
		TapWhenShown(2, "TutorialAction");
		TapWhenShown(2, "TutorialAction");
		TapWhenShown(2, "TutorialAction");
		Assert.True(Tutorial.CheckStepState(2));
		Assert.False(Tutorial.IsActive());
		// Four dollars do not buy the upgrade, so step 3 must not show yet.
		Assert.True(RunUntil(() => AccountManager_Script.CurrentAmount >= 4, 2f));   // four cycles of a dollar

		// step 3 once the upgrade is affordable: bought, then three taps on the room
		Assert.False(Active(Steps + "Tutorial3Panel"));
		// Ten dollars pay for the upgrade, so step 3 shows.
		AccountManager_Script.CurrentAmount = 10;
		TapWhenShown(3, "TutorialAction1");
		Assert.Equal(2, Home.ArrGenerators[0].TotalUpgrades);
		for (int i = 0; i < 3; i++) TapWhenShown(3, "TutorialAction2");
		Assert.True(Tutorial.CheckStepState(3));

		// what to save for the second business (once), step 4 when it can be opened
		AccountManager_Script.CurrentAmount = 0;
		Assert.True(RunUntil(() => Active(Steps + "Tutorial30-Reach30$/CloseButton"), 2f));
		// The same 60 as the first objective.
		Assert.Equal(Language.GetText("TUTORIAL_STEP30_MSG1", "60"), TextAt(Steps + "Tutorial30-Reach30$/Popup/Text"));
		Run("tap " + Steps + "Tutorial30-Reach30$/CloseButton", "wait 0.6");
		Assert.False(Tutorial.IsActive());
		// Exactly the cost is enough for step 4 to show.
		AccountManager_Script.CurrentAmount = Home.ArrGenerators[1].CurrentCost;
		Assert.True(RunUntil(() => Tutorial.IsActive(), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP4_MSG1", Language.GetText("BUSINESS_WORLD_0_1_NAME")), TextAt(Steps + "Tutorial4Panel/Popup/Text"));
		TapWhenShown(4, "TutorialAction");
		Assert.True(Home.ArrGenerators[1].Active);
		// then the manager: what to save, and step 5 when he can be hired
		Assert.True(RunUntil(() => Active(Steps + "Tutorial31-GetSupervisor/CloseButton"), 2f));
		Run("tap " + Steps + "Tutorial31-GetSupervisor/CloseButton");
		// Added to the current amount rather than set, so what the player has stays.
		AccountManager_Script.CurrentAmount += Home.ArrGenerators[0].SupervisorCost;
		TapWhenShown(5, "TutorialAction");
		Assert.True(Home.ArrGenerators[0].SupervisorActive);
		Assert.True(Tutorial.CheckStepState(5));

		// step 6 turns the multiplier to MAX; what to save for the first cash upgrade, then step 7 opens the menu
		TapWhenShown(6, "TutorialAction");
		Assert.Equal("MAX", TextAt("/Canvas/BottomPanelButtons/MultiplierSection/ButtonBooster/Text"));
		// Zeroed so that the cash upgrades hint shows before step 7.
		AccountManager_Script.CurrentAmount = 0;
		Assert.True(RunUntil(() => Active(Steps + "Tutorial32-CashUpgrades/CloseButton"), 2f));
		Run("tap " + Steps + "Tutorial32-CashUpgrades/CloseButton");
		AccountManager_Script.CurrentAmount = Home.ArrUpgradesScript[0].BuyableElement.Cost;
		TapWhenShown(7, "TutorialAction");
		Assert.True(CanvasScreenMenu_script.Instance.IsActive());
		Assert.False(Tutorial.IsActive());
	}

	[Fact]
	public void TheObjectiveIsTheFirstOneNotYetMetAndGoesOnceTheTeamIsChosen()
	{
		Boot();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		// Every step done but 25, the team choice, so only the objectives remain.
		for (int i = 0; i < Tutorial.tutorialStepsState.Length; i++) Tutorial.tutorialStepsState[i] = i != 25;
		Run(Play, "wait 0.6");
		Assert.Equal(Language.GetText("OBJECTIVE_0", "60"), TextAt("/Canvas/Quest/Text"));

		// the money for the next business, the manager and the cash upgrade at once: the level-25 one is next
		AccountManager_Script.CurrentAmount = 5000;
		Run("wait 0.6");
		Assert.Equal(Language.GetText("OBJECTIVE_1"), TextAt("/Canvas/Quest/Text"));
		// the money spent, the level reached: the savings met before stay met
		AccountManager_Script.CurrentAmount = 0;
		Home.ArrGenerators[0].TotalUpgrades = 25;
		Run("wait 0.6");
		Assert.Equal(Language.GetText("OBJECTIVE_3"), TextAt("/Canvas/Quest/Text"));

		Tutorial.SetTutorialStepDone(25);   // the team chosen (CanvasScreenChoice_script)
		Run("wait 0.6");
		Assert.False(Active("/Canvas/Quest"));
	}

	[Fact]
	public void OnceTheEmpireCanFirstBeSoldStep11LeadsFromTheMenuToTheSellEmpireScreen()
	{
		// Done in setup, before the home screen starts, so step 11 is open and a team is chosen.
		StartHome(setup: () => { Tutorial.tutorialStepsState[11] = false; PData.Team = Renmera_script.TEAM.BUSINESS; });
		AccountManager_Script.TotalAmount = 1e11;   // 15 bonds, the first sale needs 10
		Run("wait 1.1", "tap /Canvas/BottomPanelButtons/MenuSection/MenuButton");
		TapWhenShown(11, "PlayButton");
		Assert.True(Tutorial.CheckStepState(11));
		Assert.True(CanvasScreenSellEmpire_script.Instance.IsActive());
		Assert.False(CanvasScreenMenu_script.Instance.IsActive());
	}

	[Fact]
	public void FourManagersLeadToTheTimeTravelTheLastObjectiveToTheSidesAndANewLevelToItsWelcome()
	{
		// Steps 20 to 23 open again; all the others stay done.
		StartHome(setup: () => { foreach (int step in new[] { 20, 21, 22, 23 }) Tutorial.tutorialStepsState[step] = false; });
		AccountManager_Script.CurrentAmount = 1e6;
		for (int i = 0; i < 4; i++)
		{
			// The first business is open from the start; the others are bought before their
			// managers.
			if (i > 0) Home.ArrGeneratorsScript[i].BuyGenerator();
			Home.ArrGeneratorsScript[i].BuySupervisor();
		}
		// step 20: to the menu, to the investments, then the 24 hours' travel bought
		Assert.True(RunUntil(() => Active(Steps + "Tutorial20Panel/ActionButton"), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP20_MSG1"), TextAt(Steps + "Tutorial20Panel/Popup/Text"));
		Run("wait 0.2", "tap " + Steps + "Tutorial20Panel/ActionButton");
		Assert.True(RunUntil(() => CanvasScreenMenu_script.Instance.IsActive() && Active(Steps + "Tutorial20Panel/ActionButton"), 2f));
		Run("wait 0.2", "tap " + Steps + "Tutorial20Panel/ActionButton");
		Assert.True(RunUntil(() => CanvasScreenShop_script.Instance.IsActive() && Active(Steps + "Tutorial20Panel/ActionButton"), 2f));
		// Read before the travel is bought, so the gain from that day can be checked.
		double cash = AccountManager_Script.CurrentAmount;
		Run("wait 0.2", "tap " + Steps + "Tutorial20Panel/ActionButton");
		Assert.True(Tutorial.CheckStepState(20));
		Assert.True(AccountManager_Script.CurrentAmount > cash);   // a day of the managers' work

		// the last objective met: step 21 shows the sides still locked, step 22 what it takes
		Run("tap /CanvasScreenShop/ButtonClose");
		// Enough for the last objective, so step 21 shows.
		AccountManager_Script.TotalAmount = 3e9;
		TapWhenShown(21, "PlayButton");
		Assert.True(Active("/CanvasScreenChoice/Locked"));
		TapWhenShown(22, "PlayButton");
		Assert.True(Tutorial.CheckStepState(22));
		Run("tap /CanvasScreenChoice/ButtonClose");

		// the next business level: its welcome, then its first room at work
		AccountManager_Script.instance.TeamSelected(Renmera_script.TEAM.BUSINESS);   // the side chosen (CanvasScreenChoice_script.ChooseSelection)
		// Enough for the next business level to be opened.
		AccountManager_Script.TotalAmount = 2e14;
		Run("wait 1.1", "tap /Canvas/BottomPanelButtons/MenuSection/MenuButton", "tap /CanvasScreenMenu/_myButtonProfile", "wait 1.1");
		const string next = "/CanvasScreenBusiness/_myBusinessScrollTR/Business1/";
		Run("tap " + next + "Locked/ButtonGo");
		Assert.True(RunUntil(() => Active(next + "Prix/ButtonCollect"), 5f));
		Run("tap " + next + "Prix/ButtonCollect", "tap /CanvasScreenBusiness/_myButtonClose");
		Assert.True(RunUntil(() => Active(Steps + "WelcomeLvl1_2/ButtonOK"), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_WELCOME_LVL1_1_LEGAL"), TextAt(Steps + "WelcomeLvl1_2/Text"));
		Run("tap " + Steps + "WelcomeLvl1_2/ButtonOK");
		Assert.True(Tutorial.CheckStepState(23));
		Assert.False(Tutorial.IsActive());
	}
}
