/*
 * Holds a static reference to the active component plus the achievement identifiers the game uses,
 * and passes achievement requests to EasyMobile game services. Awake stores the component in
 * Instance, so callers must not use Instance before this component has woken. UnlockAchievement
 * records the identifier in the player data owned by MainController and then asks game services to
 * unlock it. ShowAllAchievements opens the platform achievements screen only when game services
 * are initialized, and otherwise shows a message instead.
 */
using UnityEngine;

public class MPlatform_Achievements : MonoBehaviour
{
    /// <summary>
    /// Null until an instance runs Awake; if more than one instance exists, it holds whichever woke
    /// last.
    /// </summary>
    public static MPlatform_Achievements Instance;

    //Google Play Achievement IDs
    //League Achievements
    public const string ACH_LEAGUE_1 = "YOUR_ACHIEVEMENT_ID_LEAGUE_1";
    public const string ACH_LEAGUE_2 = "YOUR_ACHIEVEMENT_ID_LEAGUE_2";
    public const string ACH_LEAGUE_3 = "YOUR_ACHIEVEMENT_ID_LEAGUE_3";
    public const string ACH_LEAGUE_4 = "YOUR_ACHIEVEMENT_ID_LEAGUE_4";
    public const string ACH_LEAGUE_0 = "YOUR_ACHIEVEMENT_ID_LEAGUE_0";
    
    //Unlock Level Achievements
    public const string ACH_LEVEL_STREET_SCAMS = "YOUR_ACHIEVEMENT_ID_LEVEL_STREET_SCAMS";
    public const string ACH_LEVEL_ILEGAL_BETS = "YOUR_ACHIEVEMENT_ID_LEVEL_ILEGAL_BETS";
    public const string ACH_LEVEL_ILEGAL_FAIR_GROUND = "YOUR_ACHIEVEMENT_ID_LEVEL_ILEGAL_FAIR_GROUND";
    public const string ACH_LEVEL_ILEGAL_SPORTS_BETS = "YOUR_ACHIEVEMENT_ID_LEVEL_ILEGAL_SPORTS_BETS";
    public const string ACH_LEVEL_CLANDESTINE_CASINO = "YOUR_ACHIEVEMENT_ID_LEVEL_CLANDESTINE_CASINO";
    public const string ACH_LEVEL_STREET =  "YOUR_ACHIEVEMENT_ID_LEVEL_STREET";
    public const string ACH_LEVEL_RACING_BETS = "YOUR_ACHIEVEMENT_ID_LEVEL_RACING_BETS";
    public const string ACH_LEVEL_FAIR_GROUND = "YOUR_ACHIEVEMENT_ID_LEVEL_FAIR_GROUND";
    public const string ACH_LEVEL_SPORTS_BETS = "YOUR_ACHIEVEMENT_ID_LEVEL_SPORTS_BETS";
    public const string ACH_LEVEL_SMALL_CASINO = "YOUR_ACHIEVEMENT_ID_LEVEL_SMALL_CASINO";
    public const string ACH_LEVEL_CASINO = "YOUR_ACHIEVEMENT_ID_LEVEL_CASINO";
    public const string ACH_LEVEL_HOTEL_CASINO = "YOUR_ACHIEVEMENT_ID_LEVEL_HOTEL_CASINO";

    public const string ACH_ADD_A_FRIEND = "YOUR_ACHIEVEMENT_ID_ADD_A_FRIEND";
    public const string ACH_MINIGAME_BOX = "YOUR_ACHIEVEMENT_ID_MINIGAME_BOX";
    public const string ACH_UPGRADE_ALL_100 = "YOUR_ACHIEVEMENT_ID_UPGRADE_ALL_100";
    public const string ACH_UPGRADE_ALL_300 = "YOUR_ACHIEVEMENT_ID_UPGRADE_ALL_300";
    public const string ACH_UPGRADE_ALL_666 = "YOUR_ACHIEVEMENT_ID_UPGRADE_ALL_666";
    public const string ACH_UPGRADE_ALL_1500 = "YOUR_ACHIEVEMENT_ID_UPGRADE_ALL_1500";
    public const string ACH_UPGRADE_ALL_2500 = "YOUR_ACHIEVEMENT_ID_UPGRADE_ALL_2500";

    public const string ACH_WIN_FIRST_MILLION = "YOUR_ACHIEVEMENT_ID_WIN_FIRST_MILLION";
    public const string ACH_WIN_FIRST_BILLION = "YOUR_ACHIEVEMENT_ID_WIN_FIRST_BILLION";
    public const string ACH_WIN_FIRST_TRILLION = "YOUR_ACHIEVEMENT_ID_WIN_FIRST_TRILLION";
    public const string ACH_WIN_GOOGOL = "YOUR_ACHIEVEMENT_ID_WIN_GOOGOL";
    public const string ACH_SELL_EMPIRE = "YOUR_ACHIEVEMENT_ID_SELL_EMPIRE";

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Called from UI code so the player can browse achievements.
    /// </summary>
    public void ShowAllAchievements()
    {
        // Without initialized game services the achievements screen cannot open, so the player is
        // shown the "no_socialGP" message through Renmera_script instead.
        if (EasyMobile.GameServices.IsInitialized())
            EasyMobile.GameServices.ShowAchievementsUI();
        else
            Renmera_script.ShowMessage("no_socialGP");
    }

    //Cuando desbloqueo un logro
    public void UnlockAchievement(string achvID)
    {
        // The local record uses the same identifier string as its key and is written first, so it
        // is set even when game services are not initialized or the platform call fails.
        MainController.instance.PData.ArrMPlatformAchievements[achvID] = true;

        // Passing null as the callback means the platform's result is never checked here.
        EasyMobile.GameServices.UnlockAchievement(achvID, null);
    }
}
