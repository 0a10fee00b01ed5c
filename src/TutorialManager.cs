/*
 * Drives the first-session tutorial as a chain of numbered sections, compared against the user's
 * Tutorial.Progress, which records the highest section completed. HandleTutorialUI looks at the
 * current screen and hands off to that screen's handler. The handler finds the first unfinished
 * section, then uses a private static step counter to pick the tutorial group to show. A group's
 * completion callback moves the counter on and either calls the caller's onComplete or calls
 * HandleTutorialUI again to chain the next group. The last step of a section calls
 * SetTutorialProgress, which only ever raises Progress.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
    public class TutorialManager
    {
        /// <summary>
        /// Takes the first five player names; the bracketed tags are label markup wrapped around
        /// the names.
        /// </summary>
        private const string JoinTeamFormatText =
            "[c][BF5EDFFF]{0}, {1}, {2}, {3}, [-][/c] and [c][BF5EDFFF]{4}[-][/c] have joined your team.";


        /// <summary>
        /// Sections are compared with &lt; and &gt;=, so their numeric order is the order they are
        /// completed; 13 to 19 are unused, and FinalSection marks the whole tutorial done.
        /// </summary>
        public const int PellanoSection = 1;
        public const int MissionSection = 2;
        public const int CreateTeamSection = 3;
        public const int UnlockChestSection = 4;
        public const int OpenChestSection = 5;
        public const int RecruitSection = 6;
        public const int TacticChangeSection = 7;
        public const int RankedMatchSection = 8;
        public const int FurnishSection = 9;
        public const int RotationShopSection = 10;
        public const int DailyLoginSection = 11;
        public const int StarterChestSection = 12;
        public const int FinalSection = 20;

        /// <summary>
        /// The first chest is unlocked in one section and opened at once in the next.
        /// </summary>
        public const int UnlockSingleChest = UnlockChestSection;
        public const int UnlockAdvanceChest = OpenChestSection;
        /// <summary>
        /// Feature unlock popups offer no link away until the whole tutorial is done.
        /// </summary>
        public const int FeatureUnlockEvent = FinalSection;

        /// <summary>
        /// Steps shown on other screens, each the section whose tutorial group they show.
        /// </summary>
        public static class Step
        {
            public const int TrainingItemInfo = MissionSection;
            public const int ItemSlotResult = UnlockChestSection;
            /// <summary>
            /// The club house upgrade that opens the shop leads into the rotation shop section.
            /// </summary>
            public const int Home_GH4Upgraded = RotationShopSection;
        }

        public static class Tutorial
        {
            /// <summary>
            /// Runs until the first chest is both unlocked and opened.
            /// </summary>
            public const int FirstChest = OpenChestSection;
        }

        /// <summary>
        /// Each counter tracks which group comes next inside one multi-step section. They are
        /// static and held only in memory, not in Progress, so they start at 0 whenever the type is
        /// loaded.
        /// </summary>
        private static int _unlockChestStep;
        private static int _openChestStep;
        private static int _selectMissionStep;
        private static int _createTeamStep;
        private static int _recruitStep;
        private static int _changeTacticStep;
        private static int _learnPVPStep;
        private static int _furnishStep;
        private static int _rotationShopStep;
        private static int _rankMatchStep;

        //Tutorial callback
        private static System.Action aet = () => {
            UtilScreen.ChangeScreen(8);
        };

        /// <summary>
        /// Returns true only when Progress actually changed. Example: with Progress 3, a request
        /// for 2 or 3 returns false; a request for 4 stores 4.
        /// </summary>
        public static bool SetTutorialProgress(int progress)
        {
            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            // Progress can only rise, and not once it has passed FinalSection: at 20 a request for
            // 21 still succeeds, at 21 every request fails.
            if (currentProgress < progress && currentProgress <= TutorialManager.FinalSection)
            {
                if (progress == TutorialManager.FinalSection)
                {
                    // The funnel entry is logged only on the call that moves Progress to exactly
                    // FinalSection.
                    AnalyticManager.LogInitialFunnelProgress();
                }
                
                charData.Tutorial.Progress = progress;
                return true;
            }

            return false;
        }

        public static bool IsOnTutorialPhase()
        {
            var playerData = SelfUserData.GetInstance();
            var charData = playerData.UserCharData;
            // True until Progress reaches FinalSection.
            if(charData.Tutorial.Progress < TutorialManager.FinalSection)
            {
                return true;
            }
            return false;
        }

        public static bool IsTutorialMission()
        {
              return IsInTutorial(TutorialManager.MissionSection);
        }


        public static bool IsInTutorial(int tutSeq)
        {
            var playerData = SelfUserData.GetInstance();
            var charData = playerData.UserCharData;
            // True while section tutSeq is unfinished; with Progress 1, IsInTutorial(2) is true
            // and IsInTutorial(1) is false. HasComplete below is its exact opposite.
            if (charData.Tutorial.Progress < tutSeq)
            {
                return true;
            }
            return false;
        }

        public static bool HasComplete(int tutSeq)
        {
            var playerData = SelfUserData.GetInstance();
            var charData = playerData.UserCharData;
            if (charData.Tutorial.Progress >= tutSeq)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True means a handler took the call; false means there is nothing to show or the screen
        /// type is unknown. The match handler ignores tutorialSeq.
        /// </summary>
        public static bool HandleTutorialUI(int tutorialSeq, System.Action onComplete = null)
        {
            var screen = BaseScreen.GetBaseInstance();
            if (screen is HomeScreen)
            {
                return HandleHomeScreen(tutorialSeq, onComplete);
            }
            else if (screen is MissionScreen)
            {
                return HandleMissionScreen(tutorialSeq, onComplete);
            }
            else if (screen is ScoutScreen)
            {
                return HandleScoutScreen(tutorialSeq, onComplete);
            }
            else if (screen is TacticScreen)
            {
                return HandleTacticScreen(tutorialSeq, onComplete);
            }
            else if (screen is ShopScreen)
            {
                return HandleShopScreen(tutorialSeq, onComplete);
            }
            else if (screen is MatchScreen)
            {
                return HandleMatchScreen(onComplete);
            }


            return false;
        }

        private static bool HandleHomeScreen(int tutorialSeq, System.Action onComplete)
        {
            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            // tutorialSeq is the section the caller wants reached; the else-if chain below shows
            // the first unfinished section. The method returns true even when no branch matches,
            // for example with Progress 12.
            if (currentProgress < tutorialSeq)
            {
                var tutorialUI = TutorialMainUI.GetInstance();

                // Needs at least five players in the list; with fewer, names[4] throws
                // ArgumentOutOfRangeException.
                if (currentProgress < TutorialManager.PellanoSection) //UI tutoiral section one
                {
                    var names = new List<string>();
                    var players = userData.UserPlayerList;
                    foreach (var p in players)
                    {
                        names.Add(p.Name);
                    }
                    var text = string.Format(TutorialManager.JoinTeamFormatText, names[0], names[1], names[2], names[3],
                        names[4]);

                    // Group 3 chains straight into group 5. Section 1 is marked done only after
                    // that, and it is sent to the server only if SetTutorialProgress reports a
                    // change.
                    tutorialUI.AddTutorialGroup("3", () =>
                    {
                        tutorialUI.AddTutorialGroup("5", onComplete);

                        if (TutorialManager.SetTutorialProgress(TutorialManager.PellanoSection))
                            TutorialRequestHandler.SendTutorial(TutorialManager.PellanoSection);
                    });

                    // Must follow AddTutorialGroup, because it writes into entry 6 of the group
                    // that was just created.
                    tutorialUI.SetCustomText(6, text);
                }
                else if (currentProgress < TutorialManager.MissionSection) // at homescreen after select mission
                {
                    // With Progress 1, home shows group 5 again, the same group that follows group
                    // 3.
                    tutorialUI.AddTutorialGroup("5", onComplete);
                }
                else if (currentProgress < TutorialManager.CreateTeamSection)
                {
                    // Groups 9, 10 and 11 in turn; each callback bumps the step and calls
                    // HandleTutorialUI again, so the next group appears without the caller.
                    if (_createTeamStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("9", () =>
                        {
                            _createTeamStep = 1;
                            HandleTutorialUI(TutorialManager.CreateTeamSection,onComplete);
                        });
                    }
                    else if (_createTeamStep == 1)
                    {
                        tutorialUI.AddTutorialGroup("10", () =>
                        {
                            _createTeamStep = 2;
                            HandleTutorialUI(TutorialManager.CreateTeamSection, onComplete);
                        });
                    }
                    else if (_createTeamStep == 2)
                    {
                        // Marking section 3 first lets group 11's callback fall through to unlock
                        // chest: Progress 3 < 4 selects that branch, and with _unlockChestStep 0
                        // it shows group 12.
                        TutorialManager.SetTutorialProgress(TutorialManager.CreateTeamSection);
                        tutorialUI.AddTutorialGroup("11", () => {
                            HandleTutorialUI(TutorialManager.UnlockChestSection, onComplete);
                        });

                        var teamName = charData.Team.Name;
                        var teamLogo = charData.Team.Logo;
                        var country = charData.Nationality;

                        // Entry 0 of group 11 must be a TeamFormTutorialSequence; it is filled
                        // with the team's name, logo and nationality before the home screen
                        // refreshes its team data.
                        var team = (TeamFormTutorialSequence)tutorialUI.TutorialGroup.TutorialList[0];
                        team.SetData(teamName, teamLogo, country);

                        BaseExtendScreen<HomeScreen>.GetInstance().AdjustTeamData();
                    }
                }
                else if (currentProgress < TutorialManager.UnlockChestSection)
                {
                    // Groups 12 then 12b. These callbacks return through onComplete instead of
                    // calling HandleTutorialUI again, so the caller has to ask again to get the
                    // next step; 12b's callback marks section 4 done.
                    if (_unlockChestStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("12", () =>
                        {
                            _unlockChestStep = 1;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_unlockChestStep == 1)
                    {
                        tutorialUI.AddTutorialGroup("12b", () =>
                        {
                            _unlockChestStep = 2;
                            TutorialManager.SetTutorialProgress(TutorialManager.UnlockChestSection);
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                }
                else if (currentProgress < TutorialManager.OpenChestSection)
                {
                    // Groups 12c, 12d and 12e. The third step marks section 5 done before 12e is
                    // shown, so 12e's callback already sees Progress 5.
                    if (_openChestStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("12c", () =>
                        {
                            _openChestStep = 1;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_openChestStep == 1)
                    {
                        tutorialUI.AddTutorialGroup("12d", () =>
                        {
                            _openChestStep = 2;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_openChestStep == 2)
                    {
                        TutorialManager.SetTutorialProgress(TutorialManager.OpenChestSection);

                        tutorialUI.AddTutorialGroup("12e", () =>
                        {
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        }); 
                    }
                }
                else if (currentProgress < TutorialManager.RecruitSection)
                {
                    // With Progress 5, the recruit section is still open, and home repeats group
                    // 12e.
                    tutorialUI.AddTutorialGroup("12e", () =>
                    {
                        UtilGeneral.ExecuteCallback(ref onComplete);
                    }); 
                }
                else if (currentProgress < TutorialManager.TacticChangeSection)
                {
                    // With Progress 6, home shows group 14.
                    tutorialUI.AddTutorialGroup("14", () =>
                    {
                        UtilGeneral.ExecuteCallback(ref onComplete);
                    });
                }
                else if (currentProgress < TutorialManager.RankedMatchSection)
                {
                    // Groups 17, 17a and 17b. None of these steps raises Progress, and step 3
                    // shows nothing but still returns true.
                    if (_learnPVPStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("17", () =>
                        {
                            _learnPVPStep = 1;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_learnPVPStep == 1)
                    {
                        tutorialUI.AddTutorialGroup("17a", () =>
                        {
                            _learnPVPStep = 2;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_learnPVPStep == 2)
                    {
                        tutorialUI.AddTutorialGroup("17b", () =>
                        {
                            _learnPVPStep = 3;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                }
                else if (currentProgress < TutorialManager.FurnishSection)
                {
                    // Step 0's callback calls HandleTutorialUI again with a callback that clicks
                    // the furniture shop item. Step 1 then shows 18b, whose callback moves to step
                    // 2 and passes the same click callback on to group 19, so the click runs when
                    // 19 completes. Each call again goes through HandleTutorialUI, which only
                    // works while HomeScreen is current.
                    if (_furnishStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("18", () =>
                        {
                            _furnishStep = 1;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                            AnalyticManager.LogFunnelDirect("funnel_tutorial","fevt_act_furnishmenu");
                            TutorialManager.HandleTutorialUI(TutorialManager.FurnishSection, () =>
                            {
                                var home = BaseExtendScreen<HomeScreen>.GetInstance();
                                var shopFurnishItem = home.ShopController.ShopContainer.GetItem("OBF0001");
                                shopFurnishItem.ClickedShopBuyFurniture();
                            });
                        });
                    }
                    else if (_furnishStep == 1)
                    {
                        // The furnish close button stays hidden from 18b through 19a, so the
                        // player cannot leave the shop mid-sequence.
                        BaseExtendScreen<HomeScreen>.GetInstance().Controller.ShopController.ShowFurnishCloseButton(false);
                        tutorialUI.AddTutorialGroup("18b", () =>
                        {
                            _furnishStep = 2;
                            TutorialManager.HandleTutorialUI(TutorialManager.FurnishSection, onComplete);
                        });
                    }
                    else if (_furnishStep == 2)
                    {
                        BaseExtendScreen<HomeScreen>.GetInstance().Controller.ShopController.ShowFurnishCloseButton(false);
                       
                        tutorialUI.AddTutorialGroup("19", () =>
                        {
                            _furnishStep = 3;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_furnishStep == 3)
                    {
                        // The step moves on before 19a is shown, and 19a gets no callback, so the
                        // next call goes to step 4 however 19a ends.
                        _furnishStep = 4;

                        tutorialUI.AddTutorialGroup("19a", null);
                        BaseExtendScreen<HomeScreen>.GetInstance().Controller.ShopController.ShowFurnishCloseButton(false);
                    }
                    else if (_furnishStep == 4)
                    {
                        // Step 4 shows no group: it logs, removes the current overlay, and leaves
                        // step 5 for the next call.
                        AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_assignbed");
                        _furnishStep = 5;
                        tutorialUI.DestroyTutorialGroup();
                    }
                    else if (_furnishStep == 5)
                    {
                        // 19b's callback closes the shop before calling onComplete; the close
                        // button is shown again right away. The step stays at 5, so a later call
                        // shows 19b again.
                        tutorialUI.AddTutorialGroup("19b", () =>
                        {
                            _furnishStep = 5;
                            var home = BaseExtendScreen<HomeScreen>.GetInstance();
                            home.ShopController.Close();
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });

                        BaseExtendScreen<HomeScreen>.GetInstance().Controller.ShopController.ShowFurnishCloseButton(true);

                    }
                }
                else if (currentProgress < TutorialManager.RotationShopSection)
                {
                    // Progress 9 shows group 19c, whose callback is aet.
                    tutorialUI.AddTutorialGroup("19c", aet);
                }
                else if (currentProgress < TutorialManager.StarterChestSection)
                {
                    // Progress 10 and 11 both show group 21.
                    tutorialUI.AddTutorialGroup("21", () =>
                    {
                        UtilGeneral.ExecuteCallback(ref onComplete);
                    });
                }

                return true;
            }

            return false;
        }

        private static bool HandleMissionScreen(int tutorialSeq, System.Action onComplete)
        {
            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            if (currentProgress < tutorialSeq)
            {
                var tutorialUI = TutorialMainUI.GetInstance();
                // Here the step moves on before the group is shown, not in its callback, so each
                // call goes to the next of 7, 7b and 8 even if the previous group has not
                // finished. Step 3 shows nothing, and Progress is not raised here.
                if (currentProgress < TutorialManager.MissionSection) //seq 2
                {
                    if (_selectMissionStep == 0)
                    {
                        _selectMissionStep = 1;
                        tutorialUI.AddTutorialGroup("7", () =>
                        {
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                        AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_screen_mission");
                    }
                    else if (_selectMissionStep == 1)
                    {
                        _selectMissionStep = 2;
                        tutorialUI.AddTutorialGroup("7b", () =>
                        {
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_selectMissionStep == 2)
                    {
                        _selectMissionStep = 3;
                        tutorialUI.AddTutorialGroup("8", () =>
                        {
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        }); 
                    }
                }
                else if (currentProgress < TutorialManager.UnlockChestSection)
                {
                    // Progress 2 or 3 on the mission screen shows group 8b.
                    tutorialUI.AddTutorialGroup("8b", () =>
                    {
                        UtilGeneral.ExecuteCallback(ref onComplete);
                    });
                }
                return true;
            }

            return false;
        }

        private static bool HandleScoutScreen(int tutorialSeq, System.Action onComplete)
        {
            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            if (currentProgress < tutorialSeq)
            {
                var tutorialUI = TutorialMainUI.GetInstance();

                if (currentProgress < TutorialManager.RecruitSection)
                {
                    // Group 13, then 13b; 13b's callback marks section 6 done. Step 2 shows
                    // nothing but returns true.
                    if (_recruitStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("13", () =>
                        {
                            _recruitStep = 1;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                        AnalyticManager.LogFunnelDirect("funnel_tutorial","fevt_screen_recruit");
                    } 
                    else if (_recruitStep == 1)
                    {
                        // Before 13b, the free single draws named "LocalSingle" and
                        // "PremiumSingle" are consumed from the user data, using the shop gacha
                        // config.
                        var configGacha = BaseInstanceSystem<SystemDynamic>.GetInstance().ShopGacha;
                        charData.ConsumeFreeGacha("LocalSingle", configGacha["LocalSingle"]);
                        charData.ConsumeFreeGacha("PremiumSingle", configGacha["PremiumSingle"]);
                        
                        tutorialUI.AddTutorialGroup("13b", () =>
                        {
                            _recruitStep = 2;
                            TutorialManager.SetTutorialProgress(TutorialManager.RecruitSection);

                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                }

                return true;
            }

            return false;
        }

        private static bool HandleTacticScreen(int tutorialSeq, System.Action onComplete)
        {
            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            if (currentProgress < tutorialSeq)
            {
                var tutorialUI = TutorialMainUI.GetInstance();
                if (currentProgress < TutorialManager.TacticChangeSection)
                {
                    // Steps run 0, 1, 2, 4, 5, 6, 7, 8, 9, then 10, 11 and 12 (reusing section
                    // constants as plain counter values), showing 15, 15b, 15b2, 15d, 15e, 15f,
                    // 15h, 16, 16b, 16c and 16d. Step 3 is never used.
                    if (_changeTacticStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("15", () =>
                        {
                            _changeTacticStep = 1;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                        AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_screen_tactic");
                    }
                    else if (_changeTacticStep == 1)
                    {
                        tutorialUI.AddTutorialGroup("15b", () =>
                        {
                            _changeTacticStep = 2;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_changeTacticStep == 2)
                    {
                        tutorialUI.AddTutorialGroup("15b2", () =>
                        {
                            _changeTacticStep = 4;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                            AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_assignplayer");
                        });
                    }
                    else if (_changeTacticStep == 4)
                    {
                        tutorialUI.AddTutorialGroup("15d", () =>
                        {
                            _changeTacticStep = 5;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_changeTacticStep == 5)
                    {
                        tutorialUI.AddTutorialGroup("15e", () =>
                        {
                            _changeTacticStep = 6;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_changeTacticStep == 6)
                    {
                        tutorialUI.AddTutorialGroup("15f", () =>
                        {
                            _changeTacticStep = 7;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                            AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_assignweapon");
                        });
                    }
                    else if (_changeTacticStep == 7)
                    {
                        tutorialUI.AddTutorialGroup("15h", () =>
                        {
                            _changeTacticStep = 8;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_changeTacticStep == 8)
                    {
                        tutorialUI.AddTutorialGroup("16", () =>
                        {
                            _changeTacticStep = 9;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_changeTacticStep == 9)
                    {
                        tutorialUI.AddTutorialGroup("16b", () =>
                        {
                            _changeTacticStep = TutorialManager.RotationShopSection;
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                    }
                    else if (_changeTacticStep == TutorialManager.RotationShopSection)
                    {
                        // 16c's callback clicks the first tactic card, then calls HandleTutorialUI
                        // again, which shows 16d with the same onComplete.
                        tutorialUI.AddTutorialGroup("16c", () =>
                        {
                            _changeTacticStep = TutorialManager.DailyLoginSection;

                            var tactic = BaseExtendScreen<TacticScreen>.GetInstance();
                            tactic.Card.CardList.GetFirstCard().TacticOnClick();

                            HandleTutorialUI(TutorialManager.TacticChangeSection, onComplete);
                        });
                    }
                    else if (_changeTacticStep == TutorialManager.DailyLoginSection)
                    {
                        // 16d's callback marks section 7 done and calls onComplete before it runs
                        // the back button's OnFinished delegates, so onComplete runs while the
                        // tactic screen is still current.
                        tutorialUI.AddTutorialGroup("16d", () =>
                        {

                            TutorialManager.SetTutorialProgress(TutorialManager.TacticChangeSection);
                            _changeTacticStep = TutorialManager.StarterChestSection;
                            var tactic = BaseExtendScreen<TacticScreen>.GetInstance();
                            UtilGeneral.ExecuteCallback(ref onComplete);

                            EventDelegate.Execute(tactic.BackButton.OnFinished);
                        });
                    }
                }

                return true;
            }

            return false;
        }

        private static bool HandleShopScreen(int tutorialSeq, System.Action onComplete)
        {
            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            if (currentProgress < tutorialSeq)
            {
                var tutorialUI = TutorialMainUI.GetInstance();
                if (currentProgress < TutorialManager.RotationShopSection)
                {
                    // Steps go 0 and then 2; step 1 is never used. Group 20's callback runs the
                    // OnFinished delegates of the named deal button.
                    if (_rotationShopStep == 0)
                    {
                        tutorialUI.AddTutorialGroup("20", () =>
                        {
                            _rotationShopStep = 2;
                            var shop = BaseExtendScreen<ShopScreen>.GetInstance();
                            EventDelegate.Execute(shop.DisplayBundle.GetDealID("DLA0005").ButtonAction.OnFinished);
                            UtilGeneral.ExecuteCallback(ref onComplete);
                        });
                        AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_screen_shop");
                    }
                    else if (_rotationShopStep == 2)
                    {
                        // 20c's callback marks section 10 done, calls onComplete, and only then
                        // changes screen.
                        tutorialUI.AddTutorialGroup("20c", () =>
                        {
                            _rotationShopStep = 3;
                            TutorialManager.SetTutorialProgress(TutorialManager.RotationShopSection);
                            
                            UtilGeneral.ExecuteCallback(ref onComplete);
                            UtilScreen.ChangeScreen(2);
                        });
                    }
                }

                return true;
            }

            return false;       
        }

        private static bool HandleMatchScreen(System.Action onComplete)
        {
            // Returns false while the mission section is unfinished (Progress below 2);
            // tutorialSeq plays no part, and the upper bound is RankedMatchSection.
            if (TutorialManager.IsInTutorial(TutorialManager.MissionSection))
            {
                return false;
            }

            var userData = SelfUserData.GetInstance();
            var charData = userData.UserCharData;
            var currentProgress = charData.Tutorial.Progress;

            if (currentProgress < TutorialManager.RankedMatchSection)
            {
                var tutorialUI = TutorialMainUI.GetInstance();
                // The step moves on before the group is shown. Side 0 shows 17d and any other side
                // shows 17c; the second step repeats that choice, and step 2 shows nothing but
                // returns true.
                if (_rankMatchStep == 0)
                {
                    _rankMatchStep = 1;
                    var isHome = DataMatchStat.GetInstance().Side == 0;
                    if (isHome)
                    {
                        tutorialUI.AddTutorialGroup("17d", onComplete);
                    }
                    else
                    {
                        tutorialUI.AddTutorialGroup("17c", onComplete);
                    }
                }
                else if (_rankMatchStep == 1)
                {
                    _rankMatchStep = 2;
                    var isHome = DataMatchStat.GetInstance().Side == 0;
                    if (isHome)
                    {
                        tutorialUI.AddTutorialGroup("17d", onComplete);
                    }
                    else
                    {
                        tutorialUI.AddTutorialGroup("17c", onComplete);
                    }
                }

                return true;
            }
            return false;
        }
    }
}
