/// <summary>
/// A main challenge with a target value, a diamond reward and a state that starts ACTIVE but
/// hidden. SetActive shows the challenge and passes the amount to its GUI element. SetCompleted and
/// SetDisabled write the state name plus "ok" into PData.CurrentMainChallenges under the challenge
/// ID, adding or overwriting the entry. SetCompleted also shows the challenge and updates the GUI,
/// while SetDisabled hides it without touching the GUI. myGUI must be assigned before SetActive or
/// SetCompleted is called.
/// </summary>
public class MainChallengeModel
{
    public enum ChallengeType
    {
        FRIENDS,
        AMOUNT,
        MGBOXES,
        LEAGUE,
        UPGRADES
    }

    public enum ChallengeState
    {
        ACTIVE,
        COMPLETED,
        DISABLED
    }

    public string ID;

    public double valueToGet;

    public string textKEY;

    public int diamondReward;

    public MainChallengeModel.ChallengeType challengeType;

    public MainChallengeModel.ChallengeState challengeState;

    public int priority;

    public MainChallengeElementGUI myGUI;

    public int index;

    public bool isVisible;

    public MainChallengeModel()
    {
        this.challengeState = MainChallengeModel.ChallengeState.ACTIVE;
        this.SetVisible(false);
    }

    public void SetActive(int amount)
    {
        this.SetVisible(true);
        this.myGUI.SetToActive(amount);
    }

    public void SetCompleted()
    {
        this.SetVisible(true);
        MainController.instance.PData.CurrentMainChallenges[this.ID] = new string[]
        {
            MainChallengeModel.ChallengeState.COMPLETED.ToString(),
            "ok"
        };
        this.challengeState = MainChallengeModel.ChallengeState.COMPLETED;
        this.myGUI.SetToCompleted();
    }

    public void SetDisabled()
    {
        this.SetVisible(false);
        MainController.instance.PData.CurrentMainChallenges[this.ID] = new string[]
        {
            MainChallengeModel.ChallengeState.DISABLED.ToString(),
            "ok"
        };
        this.challengeState = MainChallengeModel.ChallengeState.DISABLED;
    }

    public void SetVisible(bool visible = true)
    {
        this.isVisible = visible;
    }
}
