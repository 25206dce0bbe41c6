// The team names of Tutorial_script (Team == CorporationType.EVIL), on the team enum PlayerData.Team holds.
// EVIL is the side whose welcome texts are the *_LEGAL ones in Tutorial_script.ShowTutorialStep, the business team.
public static class CorporationType
{
    public const Renmera_script.TEAM EVIL = Renmera_script.TEAM.BUSINESS;
}
