/*
 * Sells shop items for diamonds in two scenes: the home business and event levels. A
 * ShopBuyWithDiamonds method maps an item id to a confirmation popup. Its callback compares the
 * player's diamonds with the item's price and either calls notEnoughDiamonds or the matching buy
 * method. buyBooster and buyBoosterEvent deduct the price, apply the reward to the player data
 * held in _PData, show a reward popup, log the purchase, then recompute every generator's benefit
 * and refresh the diamond display. notEnoughDiamonds uses getNeededShopProduct to offer an in-app
 * diamond pack, and BuyLiveOP applies each reward of the current live op before charging for it;
 * all of these need Start to have filled _PData first.
 */
using System.Text;
using UnityEngine;

public class ShopController : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; the buy methods and other scripts reach the shop through it, so
    /// only one ShopController is expected to be live at a time.
    /// </summary>
    public static ShopController Instance;

    /// <summary>
    /// Every price is a public field, so values set on the component in the Unity inspector replace
    /// these defaults. Each price is read twice, once in a confirm callback for the balance check
    /// and once in a buy method for the deduction, so changing a field keeps both uses in step.
    /// </summary>
    public int BOOSTER_X3_PRICE = 25;

    public int BOOSTER_X12_PRICE = 45;

    public int BOOSTER_X27_PRICE = 100;

    public int BOOSTER_X99_PRICE = 300;

    public int BOOSTER_X501_PRICE = 1200;

    /// <summary>
    /// Time-travel prices; the matching buy branches advance generators by 86400, 604800 and
    /// 1209600 seconds.
    /// </summary>
    public int BOOSTER_TRAVEL24H_PRICE = 15;

    public int BOOSTER_TRAVEL7D_PRICE = 30;

    public int BOOSTER_TRAVEL14D_PRICE = 45;

    /// <summary>
    /// Charged by the nocashreset item, which in the home scene banks the available clients without
    /// resetting progress.
    /// </summary>
    public int BOOSTER_NOCASHRESET_PRICE = 30;

    public int BOOSTER_CHIPS500_PRICE = 10;

    public int BOOSTER_CHIPS1000_PRICE = 20;

    /// <summary>
    /// Charged by ad_booster_12, which sets the ad booster length to 12 in either scene.
    /// </summary>
    public int BOOSTER_AD12H_PRICE = 15;

    /// <summary>
    /// Raised inside BuyLiveOP when a NO_RESTART reward actually converts clients. It selects the
    /// congratulation text at the end of that method and is cleared both at its start and after the
    /// message is built, so it never carries over between purchases.
    /// </summary>
    private bool _liveOPNoRestart;

    /// <summary>
    /// Localized text for the no-restart message, filled together with _liveOPNoRestart and emptied
    /// after use.
    /// </summary>
    private string _liveOpNoRestartText;

    /// <summary>
    /// Cached player data from MainController; every balance check, deduction and reward in this
    /// class reads and writes through this reference, so it is null until Start has run.
    /// </summary>
    private PlayerData _PData;

    private void Awake()
    {
        // Each instance that awakens overwrites the static handle, so the most recently awakened
        // ShopController wins; no earlier instance is destroyed or disabled here.
        if (Instance != this)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Start runs after every Awake in the scene, so MainController.instance must already be
        // assigned by then; a purchase triggered before Start would dereference a null _PData.
        _PData = MainController.instance.PData;
    }

    /// <summary>
    /// Applies a home-scene purchase without checking the balance, since the confirm callbacks in
    /// ShopBuyWithDiamonds do that first. The element is cast to string, so a non-string argument
    /// throws InvalidCastException. The ids are compared in separate if blocks, and because they
    /// are distinct at most one reward block runs. An unknown id skips all of them but still
    /// reaches the benefit recalculation and refresh at the end.
    /// </summary>
    public void buyBooster(object element, bool fromTutorial = false)
    {
        string text = (string)element;
        // Multiplier tiers form a chain in which each purchase unlocks the next shop item: 3x,
        // then 12x, 27x, 99x and finally 501x, which unlocks nothing.
        if (text == "3x")
        {
            _PData.Profile.userdata.multiplier += 3;
            _PData.Profile.userdata.diamonds -= BOOSTER_X3_PRICE;
            // A tutorial purchase skips the unlock and instead clamps the balance at zero, so it
            // can run with fewer diamonds than the price. Example: 10 diamonds minus the 25 price
            // gives -15, which is then set to 0.
            if (!fromTutorial)
            {
                CanvasScreenShop_script.Instance.UnlockInvestment("12x");
            }
            else if (_PData.Profile.userdata.diamonds < 0)
            {
                _PData.Profile.userdata.diamonds = 0;
            }
            // The popup shows the tier label with the multiplier reward icon from ImageBank.
            CanvasScreenPopupWonItem.Instance.Show("x3", ImageBank.Instance.RewardMultiplier);
            // Analytics receives the business level, a display label and the raw item id.
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x3", text);
        }

        if (text == "12x")
        {
            _PData.Profile.userdata.multiplier += 12;
            _PData.Profile.userdata.diamonds -= BOOSTER_X12_PRICE;
            CanvasScreenShop_script.Instance.UnlockInvestment("27x");
            CanvasScreenPopupWonItem.Instance.Show("x12", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x12", text);
        }

        if (text == "27x")
        {
            _PData.Profile.userdata.multiplier += 27;
            _PData.Profile.userdata.diamonds -= BOOSTER_X27_PRICE;
            CanvasScreenShop_script.Instance.UnlockInvestment("99x");
            CanvasScreenPopupWonItem.Instance.Show("x27", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x27", text);
        }

        if (text == "99x")
        {
            _PData.Profile.userdata.multiplier += 99;
            _PData.Profile.userdata.diamonds -= BOOSTER_X99_PRICE;
            CanvasScreenShop_script.Instance.UnlockInvestment("501x");
            CanvasScreenPopupWonItem.Instance.Show("x99", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x99", text);
        }

        if (text == "501x")
        {
            _PData.Profile.userdata.multiplier += 501;
            _PData.Profile.userdata.diamonds -= BOOSTER_X501_PRICE;
            CanvasScreenPopupWonItem.Instance.Show("x501", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x501", text);
        }

        // Time travel snapshots CurrentAmount, fast-forwards every generator by a fixed span, and
        // shows the gain. Example: 86400 seconds is 24 × 3600; if CurrentAmount rises from 1,000
        // to 51,000, the popup shows niceNumber(50,000).
        if (text == "timetravel_24")
        {
            double currentAmount = AccountManager_Script.CurrentAmount;
            _PData.Profile.userdata.diamonds -= BOOSTER_TRAVEL24H_PRICE;
            double seconds = 86400.0;
            // Same tutorial rule as the 3x branch: a tutorial purchase skips unlocking the 7-day
            // item and clamps a negative balance to zero.
            if (!fromTutorial)
            {
                CanvasScreenShop_script.Instance.UnlockInvestment("timetravel_7d");
            }
            else if (_PData.Profile.userdata.diamonds < 0)
            {
                _PData.Profile.userdata.diamonds = 0;
            }
            // The pause timestamp is set to the current time before any generator is advanced.
            _PData.TimeOnPause = Renmera_script.GetSecondsNow();
            // The bound comes from ArrGenerators while the index goes into ArrGeneratorsScript, so
            // ArrGeneratorsScript must be at least as long as ArrGenerators for this loop to stay
            // in range.
            for (int i = 0; i < AccountManager_Script.instance.ArrGenerators.Length; i++)
            {
                AccountManager_Script.instance.ArrGeneratorsScript[i].ResumeGameGenerator(seconds);
            }
            // The popup value is the CurrentAmount after all generators have resumed, minus the
            // value saved at the top of this branch, so it shows only what this purchase earned.
            CanvasScreenPopupWonItem.Instance.Show(Renmera_script.niceNumber(AccountManager_Script.CurrentAmount - currentAmount, true, true, true, string.Empty, true), ImageBank.Instance.RewardTime);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Time travel 24h", text);
        }

        // Seven days is 7 × 86400 = 604800 seconds. This tier unlocks the 14-day item and has no
        // tutorial clamp.
        if (text == "timetravel_7d")
        {
            double currentAmount2 = AccountManager_Script.CurrentAmount;
            _PData.Profile.userdata.diamonds -= BOOSTER_TRAVEL7D_PRICE;
            double seconds2 = 604800.0;
            CanvasScreenShop_script.Instance.UnlockInvestment("timetravel_14d");
            _PData.TimeOnPause = Renmera_script.GetSecondsNow();
            for (int j = 0; j < AccountManager_Script.instance.ArrGenerators.Length; j++)
            {
                AccountManager_Script.instance.ArrGeneratorsScript[j].ResumeGameGenerator(seconds2);
            }
            CanvasScreenPopupWonItem.Instance.Show(Renmera_script.niceNumber(AccountManager_Script.CurrentAmount - currentAmount2, true, true, true, string.Empty, true), ImageBank.Instance.RewardTime);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Time travel 7 days", text);
        }

        // Fourteen days is 14 × 86400 = 1209600 seconds. This is the last time-travel tier, so it
        // unlocks nothing.
        if (text == "timetravel_14d")
        {
            double currentAmount3 = AccountManager_Script.CurrentAmount;
            _PData.Profile.userdata.diamonds -= BOOSTER_TRAVEL14D_PRICE;
            double seconds3 = 1209600.0;
            _PData.TimeOnPause = Renmera_script.GetSecondsNow();
            for (int k = 0; k < AccountManager_Script.instance.ArrGenerators.Length; k++)
            {
                AccountManager_Script.instance.ArrGeneratorsScript[k].ResumeGameGenerator(seconds3);
            }
            CanvasScreenPopupWonItem.Instance.Show(Renmera_script.niceNumber(AccountManager_Script.CurrentAmount - currentAmount3, true, true, true, string.Empty, true), ImageBank.Instance.RewardTime);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Time travel 14 days", text);
        }

        // Banks every available client into both the reclaimed and lifetime totals. Example: with
        // 250 available, both totals grow by 250, the message formats 250, and the available count
        // then drops to 0.
        if (text == "nocashreset")
        {
            AccountManager_Script.CurrentClientsReclaimed += AccountManager_Script.AvailableClients;
            AccountManager_Script.TotalLifeTimeClients += AccountManager_Script.AvailableClients;
            _PData.Profile.userdata.diamonds -= BOOSTER_NOCASHRESET_PRICE;
            CanvasScreenMessage_script.Instance.Show((new StringBuilder()).Append(Language.GetText("WORD_CONGRAT")).Append("\r\n").Append(Language.GetText("POPUP_BUYNORESET", Renmera_script.niceNumber(AccountManager_Script.AvailableClients, true, true, false, string.Empty, false)))
                .ToString());
            // Zeroed only after the message is built, because the message formats AvailableClients
            // and would otherwise show 0.
            AccountManager_Script.AvailableClients = 0.0;
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "No cash reset", text);
        }

        // Adds 500 chips and unlocks the 1000chips item.
        if (text == "500chips")
        {
            _PData.Profile.userdata.chips += 500;
            _PData.Profile.userdata.diamonds -= BOOSTER_CHIPS500_PRICE;
            CanvasScreenShop_script.Instance.UnlockInvestment("1000chips");
            CanvasScreenPopupWonItem.Instance.Show("x500", ImageBank.Instance.RewardChips);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "500 Chips", text);
        }

        // The 1000chips item grants 2000 chips, matching the "x2000" popup here and the "2000" in
        // its confirm text.
        if (text == "1000chips")
        {
            _PData.Profile.userdata.chips += 2000;
            _PData.Profile.userdata.diamonds -= BOOSTER_CHIPS1000_PRICE;
            CanvasScreenPopupWonItem.Instance.Show("x2000", ImageBank.Instance.RewardChips);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "1000 Chips", text);
        }

        // Hides the first boosters panel and sets the ad booster length to 12. The confirmation
        // uses the message screen rather than the won-item popup.
        if (text == "ad_booster_12")
        {
            AccountManager_Script.instance.BoostersPanels[0].SetActive(value: false);
            AccountManager_Script.instance.AdBoosterTimeLength = 12;
            _PData.Profile.userdata.diamonds -= BOOSTER_AD12H_PRICE;
            CanvasScreenMessage_script.Instance.Show((new StringBuilder()).Append(Language.GetText("WORD_CONGRAT")).Append("\r\n").Append(Language.GetText("POPUP_BUYADTIME"))
                .ToString());
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Ad booster 12h", text);
        }

        // Any time-travel purchase completes tutorial step 20, but only if that step is not
        // already done, so repeat purchases do not re-fire it.
        if ((text == "timetravel_12" || text == "timetravel_24" || text == "timetravel_7d" || text == "timetravel_14d") && !Tutorial_script.instance.CheckStepState(20))
        {
            Tutorial_script.instance.SetTutorialStepDone(20);
        }

        // Runs for every call, including an unknown id. Every generator recomputes its benefit so
        // that new multipliers or advanced time are reflected before the diamond and booster
        // display refreshes.
        for (int l = 0; l < AccountManager_Script.instance.ArrGeneratorsScript.Length; l++)
        {
            AccountManager_Script.instance.ArrGeneratorsScript[l].CalcCurrentBenefit(true);
        }
        MainController.instance.PData.CheckLocalHasPriority();
        CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
    }

    /// <summary>
    /// Home-scene entry point. A null or unrecognized id falls through without any popup. Each case
    /// shows a confirmation whose callback reads the balance when the player confirms, not when the
    /// popup opens. It then passes the shortfall to notEnoughDiamonds or calls buyBooster with the
    /// same id. Example: confirming 3x with 10 diamonds calls notEnoughDiamonds(25 - 10 = 15).
    /// </summary>
    public void ShopBuyWithDiamonds(string elementId)
    {
        if (elementId != null)
        {
            switch (elementId)
            {
                case "3x":
                    // The anonymous delegate captures elementId, so buyBooster receives the same
                    // id that opened this popup.
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "3x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X3_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X3_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "12x":
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "12x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X12_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X12_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "27x":
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "27x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X27_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X27_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "99x":
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "99x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X99_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X99_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "501x":
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "501x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X501_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X501_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "timetravel_24":
                case "timetravel_7d":
                case "timetravel_14d":
                    {
                        // Time travel is offered only if at least one generator has
                        // SupervisorActive. The search stops at the first match, and with none the
                        // player sees a warning and no confirmation.
                        bool anySupervisor = false;
                        for (int i = 0; i < AccountManager_Script.instance.ArrGeneratorsScript.Length; i++)
                        {
                            if (AccountManager_Script.instance.ArrGeneratorsScript[i].GetGenerator().SupervisorActive)
                            {
                                anySupervisor = true;
                                break;
                            }
                        }
                        if (anySupervisor)
                        {
                            // The three time-travel ids share that search and then pick their own
                            // prompt text and price.
                            if (elementId == "timetravel_24")
                            {
                                CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYTRAVEL1"), delegate
                                {
                                    if (_PData.Profile.userdata.diamonds < BOOSTER_TRAVEL24H_PRICE)
                                    {
                                        notEnoughDiamonds(BOOSTER_TRAVEL24H_PRICE - _PData.Profile.userdata.diamonds);
                                    }
                                    else
                                    {
                                        buyBooster(elementId);
                                    }
                                });
                            }
                            else if (elementId == "timetravel_7d")
                            {
                                CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYTRAVEL7"), delegate
                                {
                                    if (_PData.Profile.userdata.diamonds < BOOSTER_TRAVEL7D_PRICE)
                                    {
                                        notEnoughDiamonds(BOOSTER_TRAVEL7D_PRICE - _PData.Profile.userdata.diamonds);
                                    }
                                    else
                                    {
                                        buyBooster(elementId);
                                    }
                                });
                            }
                            else if (elementId == "timetravel_14d")
                            {
                                CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKBUYTRAVEL14"), delegate
                                {
                                    if (_PData.Profile.userdata.diamonds < BOOSTER_TRAVEL14D_PRICE)
                                    {
                                        notEnoughDiamonds(BOOSTER_TRAVEL14D_PRICE - _PData.Profile.userdata.diamonds);
                                    }
                                    else
                                    {
                                        buyBooster(elementId);
                                    }
                                });
                            }
                        }
                        else
                        {
                            CanvasScreenMessage_script.Instance.Show(Language.GetText("POPUP_WARNING_TIMETRAVEL"));
                        }

                        break;
                    }
                case "nocashreset":
                    // No-cash-reset is offered only with at least 10 available clients; below that
                    // a warning is shown and nothing is charged.
                    if (AccountManager_Script.AvailableClients >= 10.0)
                    {
                        CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKSELLEMPIRE"), delegate
                        {
                            if (_PData.Profile.userdata.diamonds < BOOSTER_NOCASHRESET_PRICE)
                            {
                                notEnoughDiamonds(BOOSTER_NOCASHRESET_PRICE - _PData.Profile.userdata.diamonds);
                            }
                            else
                            {
                                buyBooster(elementId);
                            }
                        });
                    }
                    else
                    {
                        CanvasScreenMessage_script.Instance.Show(Language.GetText("POPUP_WARNING_NOCASHRESET"));
                    }

                    break;
                case "500chips":
                    // The prompt for the 500-chip item is formatted with the literal "500".
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKCHIPS", "500"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_CHIPS500_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_CHIPS500_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "1000chips":
                    // The prompt for this item is formatted with "2000", the amount buyBooster
                    // actually grants.
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKCHIPS", "2000"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_CHIPS1000_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_CHIPS1000_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                case "ad_booster_12":
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_ASKADBOOSTER"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_AD12H_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_AD12H_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBooster(elementId);
                        }
                    });
                    break;
                // The live-op price is read from the current live op at confirmation time, and
                // success calls BuyLiveOP instead of buyBooster.
                case "liveOP":
                    CanvasScreenConfirm_script.Instance.Show(Language.GetText("POPUP_BUY_INV_LIVEOP"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < LiveOpsController.instance.currentLiveOp.price.diamonds)
                        {
                            notEnoughDiamonds(LiveOpsController.instance.currentLiveOp.price.diamonds - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            BuyLiveOP(elementId);
                        }
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Event-scene counterpart of buyBooster. Multipliers are added to the current event level's
    /// Boosters, selected by MainController.instance.levelID, and not to the profile multiplier.
    /// The UI goes through the CS* screens, amounts come from NewLevelController, and generators
    /// come from CSMain. Here fromTutorial only skips the unlock of the next item.
    /// </summary>
    public void buyBoosterEvent(object element, bool fromTutorial = false)
    {
        string text = (string)element;
        if (text == "3x")
        {
            // The level record is indexed by levelID, so EventLevels must hold an entry for the
            // current level.
            _PData.EventLevels[MainController.instance.levelID].Boosters += 3;
            _PData.Profile.userdata.diamonds -= BOOSTER_X3_PRICE;
            if (!fromTutorial)
            {
                CSShop.Instance.UnlockInvestment("12x");
            }
            CanvasScreenPopupWonItem.Instance.Show("x3", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x3", text);
        }

        if (text == "12x")
        {
            _PData.EventLevels[MainController.instance.levelID].Boosters += 12;
            _PData.Profile.userdata.diamonds -= BOOSTER_X12_PRICE;
            CSShop.Instance.UnlockInvestment("27x");
            CanvasScreenPopupWonItem.Instance.Show("x12", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x12", text);
        }

        if (text == "27x")
        {
            _PData.EventLevels[MainController.instance.levelID].Boosters += 27;
            _PData.Profile.userdata.diamonds -= BOOSTER_X27_PRICE;
            CSShop.Instance.UnlockInvestment("99x");
            CanvasScreenPopupWonItem.Instance.Show("x27", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x27", text);
        }

        if (text == "99x")
        {
            _PData.EventLevels[MainController.instance.levelID].Boosters += 99;
            _PData.Profile.userdata.diamonds -= BOOSTER_X99_PRICE;
            CSShop.Instance.UnlockInvestment("501x");
            CanvasScreenPopupWonItem.Instance.Show("x99", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x99", text);
        }

        if (text == "501x")
        {
            _PData.EventLevels[MainController.instance.levelID].Boosters += 501;
            _PData.Profile.userdata.diamonds -= BOOSTER_X501_PRICE;
            CanvasScreenPopupWonItem.Instance.Show("x501", ImageBank.Instance.RewardMultiplier);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "x501", text);
        }

        if (text == "timetravel_24")
        {
            // Snapshot of the event level's amount, so the popup can show the gain from the
            // advanced generators.
            double currentAmount = NewLevelController.CurrentAmount;
            _PData.Profile.userdata.diamonds -= BOOSTER_TRAVEL24H_PRICE;
            double seconds = 86400.0;
            if (!fromTutorial)
            {
                CSShop.Instance.UnlockInvestment("timetravel_7d");
            }
            // In the event scene the pause timestamp is stored on the current level's record
            // instead of on the player data.
            _PData.EventLevels[MainController.instance.levelID].TimeOnPause = Renmera_script.GetSecondsNow();
            // The bound comes from NewLevelController's ArrGenerators while the index goes into
            // CSMain's ArrGeneratorsScript, so the CSMain array must be at least as long.
            // Generators resume with updateClick set to false.
            for (int i = 0; i < NewLevelController.instance.ArrGenerators.Length; i++)
            {
                CSMain.instance.ArrGeneratorsScript[i].ResumeGameGenerator(seconds, updateClick: false);
            }
            CanvasScreenPopupWonItem.Instance.Show(Renmera_script.niceNumber(NewLevelController.CurrentAmount - currentAmount, true, true, true, string.Empty, true), ImageBank.Instance.RewardTime);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Time travel 24h", text);
        }

        if (text == "timetravel_7d")
        {
            double currentAmount2 = NewLevelController.CurrentAmount;
            _PData.Profile.userdata.diamonds -= BOOSTER_TRAVEL7D_PRICE;
            double seconds2 = 604800.0;
            CSShop.Instance.UnlockInvestment("timetravel_14d");
            _PData.EventLevels[MainController.instance.levelID].TimeOnPause = Renmera_script.GetSecondsNow();
            for (int j = 0; j < NewLevelController.instance.ArrGenerators.Length; j++)
            {
                CSMain.instance.ArrGeneratorsScript[j].ResumeGameGenerator(seconds2, updateClick: false);
            }
            CanvasScreenPopupWonItem.Instance.Show(Renmera_script.niceNumber(NewLevelController.CurrentAmount - currentAmount2, true, true, true, string.Empty, true), ImageBank.Instance.RewardTime);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Time travel 7 days", text);
        }

        if (text == "timetravel_14d")
        {
            double currentAmount3 = NewLevelController.CurrentAmount;
            _PData.Profile.userdata.diamonds -= BOOSTER_TRAVEL14D_PRICE;
            double seconds3 = 1209600.0;
            _PData.EventLevels[MainController.instance.levelID].TimeOnPause = Renmera_script.GetSecondsNow();
            for (int k = 0; k < NewLevelController.instance.ArrGenerators.Length; k++)
            {
                CSMain.instance.ArrGeneratorsScript[k].ResumeGameGenerator(seconds3, updateClick: false);
            }
            CanvasScreenPopupWonItem.Instance.Show(Renmera_script.niceNumber(NewLevelController.CurrentAmount - currentAmount3, true, true, true, string.Empty, true), ImageBank.Instance.RewardTime);
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Time travel 14 days", text);
        }

        // Event no-cash-reset hands the sale to EventProgressGUI.SellEmpireInvestment, and its
        // message uses a fixed text key with no formatted amount.
        if (text == "nocashreset")
        {
            CSMain.instance.EventProgressGUI.SellEmpireInvestment();
            _PData.Profile.userdata.diamonds -= BOOSTER_NOCASHRESET_PRICE;
            CSMessage.Instance.Show((new StringBuilder()).Append(Language.GetText("WORD_CONGRAT")).Append("\r\n").Append(Language.GetText("EVENT_SELLEMPIRE_NORESET"))
                .ToString());
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "No cash reset", text);
        }

        // Locks the ad_booster_12 shop item and sets the current level's adBoosterLength to 12.
        if (text == "ad_booster_12")
        {
            CSShop.Instance.LockInvestment("ad_booster_12");
            _PData.EventLevels[MainController.instance.levelID].adBoosterLength = 12;
            _PData.Profile.userdata.diamonds -= BOOSTER_AD12H_PRICE;
            CSMessage.Instance.Show((new StringBuilder()).Append(Language.GetText("WORD_CONGRAT")).Append("\r\n").Append(Language.GetText("POPUP_BUYADTIME"))
                .ToString());
            AnalyticController.instance.SaveInvestments(_PData.BusinessLevel, "Ad booster 12h", text);
        }

        // Every CSMain generator recomputes its benefit using the parameterless overload, then the
        // event UI refreshes. Unlike the home method, no tutorial step is checked here.
        for (int l = 0; l < CSMain.instance.ArrGeneratorsScript.Length; l++)
        {
            CSMain.instance.ArrGeneratorsScript[l].CalcCurrentBenefit();
        }
        MainController.instance.PData.CheckLocalHasPriority();
        CSMain.instance.RefreshDiamondsAndBoosters();
    }

    /// <summary>
    /// Event-scene counterpart of ShopBuyWithDiamonds, with the same confirm-then-check pattern
    /// routed to buyBoosterEvent. It has no chip cases, so the 500chips and 1000chips ids do
    /// nothing here.
    /// </summary>
    public void ShopBuyWithDiamondsEvent(string elementId)
    {
        if (elementId != null)
        {
            switch (elementId)
            {
                case "3x":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "3x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X3_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X3_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBoosterEvent(elementId);
                        }
                    });
                    break;
                case "12x":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "12x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X12_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X12_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBoosterEvent(elementId);
                        }
                    });
                    break;
                case "27x":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "27x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X27_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X27_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBoosterEvent(elementId);
                        }
                    });
                    break;
                case "99x":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "99x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X99_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X99_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBoosterEvent(elementId);
                        }
                    });
                    break;
                case "501x":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYBOOSTER", "501x"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_X501_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_X501_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBoosterEvent(elementId);
                        }
                    });
                    break;
                case "timetravel_24":
                case "timetravel_7d":
                case "timetravel_14d":
                    {
                        bool anySupervisor = false;
                        // The supervisor search walks the CSMain generator scripts instead of
                        // AccountManager_Script's.
                        for (int i = 0; i < CSMain.instance.ArrGeneratorsScript.Length; i++)
                        {
                            if (CSMain.instance.ArrGeneratorsScript[i].GetGenerator().SupervisorActive)
                            {
                                anySupervisor = true;
                                break;
                            }
                        }
                        if (anySupervisor)
                        {
                            if (elementId == "timetravel_24")
                            {
                                CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYTRAVEL1"), delegate
                                {
                                    if (_PData.Profile.userdata.diamonds < BOOSTER_TRAVEL24H_PRICE)
                                    {
                                        notEnoughDiamonds(BOOSTER_TRAVEL24H_PRICE - _PData.Profile.userdata.diamonds);
                                    }
                                    else
                                    {
                                        buyBoosterEvent(elementId);
                                    }
                                });
                            }
                            else if (elementId == "timetravel_7d")
                            {
                                CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYTRAVEL7"), delegate
                                {
                                    if (_PData.Profile.userdata.diamonds < BOOSTER_TRAVEL7D_PRICE)
                                    {
                                        notEnoughDiamonds(BOOSTER_TRAVEL7D_PRICE - _PData.Profile.userdata.diamonds);
                                    }
                                    else
                                    {
                                        buyBoosterEvent(elementId);
                                    }
                                });
                            }
                            else if (elementId == "timetravel_14d")
                            {
                                CSConfirm.Instance.Show(Language.GetText("POPUP_ASKBUYTRAVEL14"), delegate
                                {
                                    if (_PData.Profile.userdata.diamonds < BOOSTER_TRAVEL14D_PRICE)
                                    {
                                        notEnoughDiamonds(BOOSTER_TRAVEL14D_PRICE - _PData.Profile.userdata.diamonds);
                                    }
                                    else
                                    {
                                        buyBoosterEvent(elementId);
                                    }
                                });
                            }
                        }
                        else
                        {
                            CSMessage.Instance.Show(Language.GetText("POPUP_WARNING_TIMETRAVEL"));
                        }

                        break;
                    }
                case "nocashreset":
                    // In events the no-cash-reset item needs CalculateBonds(true) to be strictly
                    // greater than zero; otherwise a blocked-sale message is shown.
                    if (EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds(true) > 0.0)
                    {
                        CSConfirm.Instance.Show(Language.GetText("POPUP_ASKSELLEMPIRE"), delegate
                        {
                            if (_PData.Profile.userdata.diamonds < BOOSTER_NOCASHRESET_PRICE)
                            {
                                notEnoughDiamonds(BOOSTER_NOCASHRESET_PRICE - _PData.Profile.userdata.diamonds);
                            }
                            else
                            {
                                buyBoosterEvent(elementId);
                            }
                        });
                    }
                    else
                    {
                        CSMessage.Instance.Show(Language.GetText("POPUP_EVENT_SELLEMPIRE_BLOCKED"));
                    }

                    break;
                case "ad_booster_12":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_ASKADBOOSTER"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < BOOSTER_AD12H_PRICE)
                        {
                            notEnoughDiamonds(BOOSTER_AD12H_PRICE - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            buyBoosterEvent(elementId);
                        }
                    });
                    break;
                // Same live-op flow as the home method, but the confirmation goes through
                // CSConfirm.
                case "liveOP":
                    CSConfirm.Instance.Show(Language.GetText("POPUP_BUY_INV_LIVEOP"), delegate
                    {
                        if (_PData.Profile.userdata.diamonds < LiveOpsController.instance.currentLiveOp.price.diamonds)
                        {
                            notEnoughDiamonds(LiveOpsController.instance.currentLiveOp.price.diamonds - _PData.Profile.userdata.diamonds);
                        }
                        else
                        {
                            BuyLiveOP(elementId);
                        }
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Handles a failed balance check. With no internet, only a not-enough-diamonds notice is
    /// shown, through CSConfirm in the event scene or CanvasScreenConfirm_script elsewhere, and the
    /// method returns. When online, it offers a diamond pack sized to the shortfall.
    /// </summary>
    public void notEnoughDiamonds(int difference)
    {
        if (!MainController.instance.InternetAvailable)
        {
            if (MainController.instance.currentScene == Renmera_script.LEVELS.EVENT)
            {
                CSConfirm.Instance.Show(Language.GetText("NOT_ENOUGH_DIAMONDS"), delegate { });
            }
            else
            {
                CanvasScreenConfirm_script.Instance.Show(Language.GetText("NOT_ENOUGH_DIAMONDS"));
            }
            return;
        }
        // The chosen pack is captured by the confirm delegates below, so accepting buys exactly
        // the item named in the text.
        InAppPurchasesUnity.ShopItem neededShopProduct = getNeededShopProduct(difference);
        // The text combines two localized parts: the pack's diamond count and its price string.
        string textToUse = Language.GetText("POPUP_NODIAMONDS", neededShopProduct.rewardNum.ToString()) + " " + Language.GetText("POPUP_NODIAMONDS_2", neededShopProduct.price);
        if (MainController.instance.currentScene == Renmera_script.LEVELS.EVENT)
        {
            CSConfirmDiamonds.Instance.Show(textToUse, twoButton: true, delegate
            {
                InAppPurchasesUnity.instance.BuyShopProduct(neededShopProduct.identifier);
            });
        }
        else
        {
            CanvasScreenConfirmDiamonds_script.Instance.Show(textToUse, delegate
            {
                InAppPurchasesUnity.instance.BuyShopProduct(neededShopProduct.identifier);
            });
        }
    }

    /// <summary>
    /// Linear scan in array order that returns the first item whose rewardNum covers the shortfall.
    /// Example: with rewardNums 20, 50, 120 and a difference of 35, it returns the 50 pack. If none
    /// covers it, the last item is returned, and an empty shopItems array makes that index -1,
    /// which throws.
    /// </summary>
    public InAppPurchasesUnity.ShopItem getNeededShopProduct(int difference)
    {
        for (int i = 0; i < InAppPurchasesUnity.instance.shopItems.Length; i++)
        {
            if (difference <= InAppPurchasesUnity.instance.shopItems[i].rewardNum)
            {
                return InAppPurchasesUnity.instance.shopItems[i];
            }
        }
        return InAppPurchasesUnity.instance.shopItems[InAppPurchasesUnity.instance.shopItems.Length - 1];
    }

    /// <summary>
    /// Applies each reward of LiveOpsController's current live op by its type string and records
    /// each one on a DeltaDNA Product for analytics. Unknown reward types are ignored. Rewards are
    /// applied before the charge, which depends on the live op's type.
    /// </summary>
    public void BuyLiveOP(object ID = null)
    {
        bool canBuy = true;
        _liveOPNoRestart = false;
        DeltaDNA.Product product = new DeltaDNA.Product();
        int rewardValue = 0;
        // Stays 1000 when no reward is of type DIAMONDS; otherwise it holds the index of the last
        // DIAMONDS reward and is passed to the IAP analytics call.
        int rewardDiamondIndex = 1000;
        for (int i = 0; i < LiveOpsController.instance.currentLiveOp.rewards.Count; i++)
        {
            // Every reward type reads its amount from the same pivot.value field.
            rewardValue = LiveOpsController.instance.currentLiveOp.rewards[i].pivot.value;
            switch (LiveOpsController.instance.currentLiveOp.rewards[i].type)
            {
                case "DIAMONDS":
                    {
                        _PData.Profile.userdata.diamonds += rewardValue;
                        product.AddItem("Diamonds", "Currency", rewardValue);
                        rewardDiamondIndex = i;
                        break;
                    }
                case "CHIPS":
                    _PData.Profile.userdata.chips += rewardValue;
                    product.AddItem("Chips", "Currency", rewardValue);
                    break;
                case "MULTIPLIER":
                    // In HOME the multiplier goes to the profile; in any other scene it goes to
                    // the current event level's Boosters.
                    if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
                    {
                        _PData.Profile.userdata.multiplier += rewardValue;
                    }
                    else
                    {
                        MainController.instance.PData.EventLevels[MainController.instance.levelID].Boosters += rewardValue;
                    }
                    product.AddItem("Multiplier", "Booster", rewardValue);
                    break;
                case "HOURS_FUTURE":
                    {
                        // Hours become seconds, for example 6 becomes 21600. The product is
                        // computed in int before widening to double, so values above about 596,523
                        // hours overflow.
                        double seconds = rewardValue * 60 * 60;
                        // TimeOnPause on the player data is set to now in both scenes, before the
                        // generators are advanced.
                        _PData.TimeOnPause = Renmera_script.GetSecondsNow();
                        if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
                        {
                            for (int k = 0; k < AccountManager_Script.instance.ArrGenerators.Length; k++)
                            {
                                AccountManager_Script.instance.ArrGeneratorsScript[k].ResumeGameGenerator(seconds);
                            }
                        }
                        else
                        {
                            for (int l = 0; l < CSMain.instance.ArrGeneratorsScript.Length; l++)
                            {
                                CSMain.instance.ArrGeneratorsScript[l].ResumeGameGenerator(seconds, updateClick: false);
                            }
                        }
                        product.AddItem("Time", "Seconds", rewardValue * 60 * 60);
                        break;
                    }
                // In HOME this banks the available clients like the nocashreset item, but only
                // when at least 10 are available. Otherwise, for an "investment" live op, a
                // warning is shown, and if NO_RESTART is the only reward, canBuy is cleared so
                // nothing is charged.
                case "NO_RESTART":
                    if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
                    {
                        if (AccountManager_Script.AvailableClients >= 10.0)
                        {
                            // The reclaimed and lifetime totals grow before AvailableClients is
                            // zeroed, and the text is built while the amount is still intact.
                            AccountManager_Script.CurrentClientsReclaimed += AccountManager_Script.AvailableClients;
                            AccountManager_Script.TotalLifeTimeClients += AccountManager_Script.AvailableClients;
                            _liveOpNoRestartText = Language.GetText("POPUP_BUYNORESET", Renmera_script.niceNumber(AccountManager_Script.AvailableClients, true, true, false, string.Empty, false));
                            _liveOPNoRestart = true;
                            AccountManager_Script.AvailableClients = 0.0;
                            product.AddItem("No cash reset", "reset", 1);
                        }
                        else if (LiveOpsController.instance.currentLiveOp.type == "investment")
                        {
                            CanvasScreenMessage_script.Instance.Show(Language.GetText("POPUP_WARNING_NOCASHRESET"));
                            if (LiveOpsController.instance.currentLiveOp.rewards.Count == 1)
                            {
                                canBuy = false;
                            }
                        }
                    }
                    else if (EventController.instance.currentLevelsEvent[MainController.instance.levelID].CalculateBonds(true) >= 10.0)
                    {
                        // The event branch needs CalculateBonds(true) of at least 10 and calls
                        // SellEmpire with reset set to false before raising the no-restart flag.
                        CSMain.instance.EventProgressGUI.SellEmpire(reset: false);
                        _liveOpNoRestartText = Language.GetText("POPUP_BUYNORESET", Renmera_script.niceNumber(AccountManager_Script.AvailableClients, true, true, false, string.Empty, false));
                        _liveOPNoRestart = true;
                        product.AddItem("No cash reset", "reset", 1);
                    }
                    else if (LiveOpsController.instance.currentLiveOp.type == "investment")
                    {
                        CSMessage.Instance.Show(Language.GetText("POPUP_WARNING_NOCASHRESET"));
                        if (LiveOpsController.instance.currentLiveOp.rewards.Count == 1)
                        {
                            canBuy = false;
                        }
                    }

                    break;
                case "HOURS_AD":
                    // In HOME the ad booster length takes the reward value; in events the level's
                    // adBoosterLength is set to 12.
                    if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
                    {
                        AccountManager_Script.instance.AdBoosterTimeLength = rewardValue;
                    }
                    else
                    {
                        _PData.EventLevels[MainController.instance.levelID].adBoosterLength = 12;
                    }
                    product.AddItem("Ad booster", "time", rewardValue);
                    break;
            }
        }
        // canBuy is cleared only in the NO_RESTART warning paths. Returning here skips the charge,
        // analytics, message, backend call and shop update, although rewards earlier in the loop
        // have already been applied.
        if (!canBuy)
        {
            return;
        }
        // An "investment" live op costs diamonds and is logged with SaveInvestmentLiveOP. Any
        // other type deducts no diamonds. Instead it adds the value of its price tier from
        // InAppPurchasesUnity.Tiers to liveop_howmuch and logs through SaveIAPLiveOP with
        // rewardDiamondIndex.
        if (LiveOpsController.instance.currentLiveOp.type == "investment")
        {
            _PData.Profile.userdata.diamonds -= LiveOpsController.instance.currentLiveOp.price.diamonds;
            AnalyticController.instance.SaveInvestmentLiveOP(_PData.BusinessLevel, LiveOpsController.instance.currentLiveOp.liveop_id, product);
        }
        else
        {
            _PData.Profile.userdata.liveop_howmuch += InAppPurchasesUnity.instance.Tiers[LiveOpsController.instance.currentLiveOp.price.tier];
            AnalyticController.instance.SaveIAPLiveOP(_PData.BusinessLevel, LiveOpsController.instance.currentLiveOp.liveop_id, product, rewardDiamondIndex);
        }
        string text;
        // A converted no-restart reward replaces the generic "you won" text, which would otherwise
        // show the live op's DescriptionText. The flag and text are reset here so the next
        // purchase starts clean.
        if (_liveOPNoRestart)
        {
            text = (new StringBuilder()).Append(Language.GetText("WORD_CONGRAT")).Append("\r\n").Append(_liveOpNoRestartText)
                .ToString();
            _liveOPNoRestart = false;
            _liveOpNoRestartText = string.Empty;
        }
        else
        {
            text = (new StringBuilder()).Append(Language.GetText("WORD_CONGRAT")).Append(". ")
                .Append(Language.GetText("WORD_YOUWON"))
                .Append(":")
                .Append("\r\n")
                .Append(LiveOpsController.instance.currentLiveOp.DescriptionText)
                .ToString();
        }
        // HOME uses the CanvasScreen* UI; every other scene uses the CS* screens.
        if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
        {
            CanvasScreenMessage_script.Instance.Show(text);
        }
        else
        {
            CSMessage.Instance.Show(text);
        }
        if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
        {
            CanvasScreenCanvas_script.Instance.RefreshDiamondsAndBoosters();
        }
        else
        {
            CSMain.instance.RefreshDiamondsAndBoosters();
        }
        // The backend call uses currentLiveOp.id, while the analytics calls above use liveop_id.
        MainController.instance.BackEnd.BuyLiveOp(LiveOpsController.instance.currentLiveOp.id);
        // The shop in the active scene marks the live op as bought.
        if (MainController.instance.currentScene == Renmera_script.LEVELS.HOME)
        {
            CanvasScreenShop_script.Instance.SetLiveOPBuyed();
        }
        else
        {
            CSShop.Instance.SetLiveOPBuyed();
        }
        // Ends with the same CheckLocalHasPriority call as both buy methods.
        MainController.instance.PData.CheckLocalHasPriority();
    }
}
