using UnityEngine;
using Xunit;

// The home tutorial's first steps as the home controller shows them (issue 7), and the business objective (/Canvas/Quest).
public class TutorialTests : Game
{
	const string Steps = "/Tutorial_script/Background/";
	static AccountManager_Script Home { get { return AccountManager_Script.instance; } }
	static Tutorial_script Tutorial { get { return Tutorial_script.instance; } }


	// The step's panel open (the tutorial shown), then the tap on BUTTON.
	void TapWhenShown(int step, string button)
	{
		Assert.True(RunUntil(() => Tutorial.IsActive() && Active(Steps + "Tutorial" + step + "Panel/" + button), 3f), "step " + step);
		Run("wait 0.2", "tap " + Steps + "Tutorial" + step + "Panel/" + button);   // a player's moment to tap
	}

	[Fact]
	public void AFreshPlayerIsLedFromTheFirstDollarsToTheFirstUpgradeBusinessAndManager()
	{
		Boot();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
		// the first room's one-second cycle shortened, as the steps wait for it
		Home.ArrGenerators[0].CurrentTime = 0.2;
		Home.ArrGeneratorsScript[0].CalWorkCycleTime();
		Run(Play);
		TapWhenShown(1, "PlayButton");

		// step 2: the first room tapped four times, its text changing between the cycles
		Assert.True(RunUntil(() => Tutorial.IsActive(), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP2_MSG1", Language.GetText("BUSINESS_WORLD_0_0_NAME")), TextAt(Steps + "Tutorial2Panel/Popup/Text"));
		TapWhenShown(2, "TutorialAction");
		Assert.True(Active(Steps + "SubStepBlockingPanel"));   // while the room works
		Assert.False(Active(Steps + "Tutorial2Panel"));
		Assert.True(RunUntil(() => Active(Steps + "Tutorial2Panel"), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP2_MSG2"), TextAt(Steps + "Tutorial2Panel/Popup/Text"));
		TapWhenShown(2, "TutorialAction");
		TapWhenShown(2, "TutorialAction");
		TapWhenShown(2, "TutorialAction");
		Assert.True(Tutorial.CheckStepState(2));
		Assert.False(Tutorial.IsActive());
		Assert.True(RunUntil(() => AccountManager_Script.CurrentAmount >= 4, 2f));   // four cycles of a dollar

		// step 3 once the upgrade is affordable: bought, then three taps on the room
		Assert.False(Active(Steps + "Tutorial3Panel"));
		AccountManager_Script.CurrentAmount = 10;
		TapWhenShown(3, "TutorialAction1");
		Assert.Equal(2, Home.ArrGenerators[0].TotalUpgrades);
		for (int i = 0; i < 3; i++) TapWhenShown(3, "TutorialAction2");
		Assert.True(Tutorial.CheckStepState(3));

		// step 4 when the second business can be opened, step 5 when the first manager can be hired
		AccountManager_Script.CurrentAmount = Home.ArrGenerators[1].CurrentCost;
		Assert.True(RunUntil(() => Tutorial.IsActive(), 2f));
		Assert.Equal(Language.GetText("TUTORIAL_STEP4_MSG1", Language.GetText("BUSINESS_WORLD_0_1_NAME")), TextAt(Steps + "Tutorial4Panel/Popup/Text"));
		TapWhenShown(4, "TutorialAction");
		Assert.True(Home.ArrGenerators[1].Active);
		AccountManager_Script.CurrentAmount += Home.ArrGenerators[0].SupervisorCost;
		TapWhenShown(5, "TutorialAction");
		Assert.True(Home.ArrGenerators[0].SupervisorActive);
		Assert.True(Tutorial.CheckStepState(5));
		Assert.False(Tutorial.IsActive());
	}

	[Fact]
	public void TheObjectiveIsTheFirstOneNotYetMetAndGoesOnceTheTeamIsChosen()
	{
		Boot();
		Assert.True(RunUntil(() => AccountManager_Script.FinishFirstLoading, 10f));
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
		StartHome(setup: () => { Tutorial.tutorialStepsState[11] = false; PData.Team = Renmera_script.TEAM.BUSINESS; });
		AccountManager_Script.TotalAmount = 1e11;   // 15 bonds, the first sale needs 10
		Run("wait 1.1", "tap /Canvas/BottomPanelButtons/MenuSection/MenuButton");
		TapWhenShown(11, "PlayButton");
		Assert.True(Tutorial.CheckStepState(11));
		Assert.True(CanvasScreenSellEmpire_script.Instance.IsActive());
		Assert.False(CanvasScreenMenu_script.Instance.IsActive());
	}
}
