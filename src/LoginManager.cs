/*
 * Runs login as a chain of steps kept in static fields. StartSequence stores the step list, the
 * completion callback and an empty skip set, then NextSequence calls the first step. Each step
 * must call NextSequence once it finishes, often from a request callback, to run the next step. A
 * step that never calls it leaves the chain stopped and the completion callback unrun. The two
 * entry points differ only in their first step, and starting either one overwrites the shared
 * state of any chain in progress.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class LoginManager
    {

        private static int SequenceProgress;
        private static EventDelegate.Callback[] SequenceList;
        private static HashSet<EventDelegate.Callback> SequenceSkip;
        private static EventDelegate.Callback SequenceEnd;

        public static void DoLoginSequence(EventDelegate.Callback onComplete)
        {
            var sequence = new EventDelegate.Callback[]{
                DoAccountLogin,
                DoLoadInitialData,
                SetAnalyticData,
                DoLoadIAP,
                InitSocketHost,
            };

            StartSequence(sequence, onComplete);
        }

        public static void DoMatchLoginSequence(EventDelegate.Callback onComplete)
        {
            var sequence = new EventDelegate.Callback[]{
                DoMatchLogin,
                DoLoadInitialData,
                SetAnalyticData,
                DoLoadIAP,
                InitSocketHost,
            };

            StartSequence(sequence, onComplete);
        }

        private static void StartSequence(EventDelegate.Callback[] sequence, EventDelegate.Callback onComplete)
        {
            SequenceEnd = onComplete;
            SequenceList = sequence;
            SequenceProgress = 0;
            SequenceSkip = new HashSet<EventDelegate.Callback>();

            NextSequence();
        }

        private static void NextSequence()
        {
            EventDelegate.Callback nextMethod = null;
            // SequenceProgress is advanced before the step runs. A step that calls NextSequence
            // straight away, as InitSocketHost does, therefore moves on instead of rerunning
            // itself. Entries found in SequenceSkip are passed over.
            while (nextMethod == null && SequenceProgress < SequenceList.Length)
            {
                nextMethod = SequenceList[SequenceProgress++];
                if (SequenceSkip.Contains(nextMethod))
                {
                    nextMethod = null;
                }
            }

            if (nextMethod != null)
            {
                nextMethod();
            }
            else
            {
                // The list and skip set are cleared before the completion callback runs.
                SequenceList = null;
                SequenceSkip = null;
                UtilGeneral.ExecuteCallback(ref SequenceEnd);
            }
        }

        private static void DoMatchLogin()
        {
            var debugData = SystemPersistence.GetInstance();
            // Loads stored data for a fixed user ID before the match login request.
            debugData.LoadUserDataByID("ess5bece961cb072043897670");
            LoginRequestHandler.LoginMatchUser(NextSequence);
        }

        private static void DoAccountLogin()
        {
            var debugData = SystemPersistence.GetInstance();
            // With no remembered user ID, the device registers a new account instead, and that
            // registration's callback continues the chain.
            if (string.IsNullOrEmpty(debugData.Device.DevAuth.LastUserID))
            {
                DoCreateAccount();
                return;
            }

            string lastUserID = debugData.Device.DevAuth.LastUserID;
            debugData.LoadUserDataByID(lastUserID);
            string pass = debugData.GetPassword();
            LoginRequestHandler.LoginStandard(lastUserID, pass, () => {
                // The chain advances only when the login produced a session key; otherwise it
                // stays stopped here.
                if (!string.IsNullOrEmpty(RequestManager.GetInstance().SessKey))
                {
                    NextSequence();
                }
            });
        }

        private static void DoCreateAccount()
        {
            string guid = UtilGeneral.GetGUID();
            string email = string.Empty;
            string pass = string.Empty;
            string deviceInfo = "Android";

            // Registers with a fresh GUID and an empty email and password. Since the first slot of
            // the list has already been consumed, the next step reached is DoLoadInitialData.
            LoginRequestHandler.RegisterLoginRequest(guid, email, pass, deviceInfo, NextSequence);
        }

        private static void DoLoadInitialData()
        {
            InitialDataRequestHandler.GetUserInitialData(() =>
            {
                // Advances only when SystemStatic.GetInstance() returns non-null after the
                // request.
                if (SystemStatic.GetInstance() != null)
                {
                    NextSequence();
                }
            });
        }

        private static void DoLoadIAP()
        {
            var iapSystem = DummyIAPController.GetInstance();
            iapSystem.InitStore(NextSequence);
        }

        private static void InitSocketHost()
        {
            MainLoader.Instance.GameServerSocketManager.Initialize();
            // Initialization is not awaited, so the chain moves on at once. As the last step in
            // both lists, this call reaches the completion callback.
            NextSequence();
        }

        private static void SetAnalyticData()
        {
            var userData = SelfUserData.GetInstance();
            var userId = userData.UserID;

            AnalyticManager.Start(userId);
            AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_login");

            if(SequenceSkip.Contains(DoLoadInitialData))
            {
                NextSequence();
                return;
            }

            NextSequence();
        }

    }
}
