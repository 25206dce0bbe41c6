// The team names of PinataMinigameGUIController (Team == GameConstants.TEAMS.TEAM_WILLY), on the team enum
// PlayerData.Team holds: Willy is the business team's squirrel (GUIController.Init).
public static class GameConstants
{
    public static class TEAMS
    {
        public const Renmera_script.TEAM TEAM_WILLY = Renmera_script.TEAM.BUSINESS;
    }
}
