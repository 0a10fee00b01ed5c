/*
 * Sends game requests to one server endpoint, one at a time, and passes each reply to the caller's
 * callback. Foreground requests (logins and actions) queue behind whatever is in flight and use
 * the foreground loading indicator. Background items build up in a list and ride along inside the
 * next non-login batch. A small state machine picks what starts next after each successful reply,
 * and every request races a timeout coroutine, with whichever finishes first stopping the other.
 * Server error codes are sorted into retry, relogin, blocking or generic popups, and any error
 * returns the manager to idle until the user retries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Lazily created singleton whose fields hold the one shared copy of the queues and state
    /// machine, so every caller works on the same state.
    /// </summary>
    public class RequestManager
    {
        private const string RetryLabel = "Retry";

        private const string RetryText = "Connection Failed. Please check connection before you retry";

        private const string SessionExpiredText = "Session Expired";

        private const string MaintenanceFormat = "Game In Maintenance";

        private const string YouAreBanned = "You Are Banned";

        private const string ErrorTitle = "Error";

        private const string DummyServerBaseUrl = "http://203.0.113.10/v0.9.4/";

        /// <summary>
        /// Read on every access, so changing the TELVILIO_SERVER_URL environment variable affects
        /// the next request, and the built-in default is used when it is unset. actionrequest.php
        /// is appended directly, so the value needs a trailing slash.
        /// </summary>
        private static string ServerBaseUrl { get { return Environment.GetEnvironmentVariable("TELVILIO_SERVER_URL") ?? DummyServerBaseUrl; } }

        private static string ServerActionRequestUrl { get { return ServerBaseUrl + "actionrequest.php"; } }

        /// <summary>
        /// Attempts allowed per request before a timeout becomes an error popup. With 1, the first
        /// timeout decrements the count to 0, which already meets the HandleError condition.
        /// </summary>
        private const int MAX_RETRY = 1;

        /// <summary>
        /// Seconds the timeout coroutine waits before cancelling the in-flight request.
        /// </summary>
        private const float TIMEOUT_DUR = 30f;

        /// <summary>
        /// Error categories passed to HandleError. GetErrorTypeMessage maps server codes onto them,
        /// and only ERROR_DATA_EXPECTED is let through to the callback.
        /// </summary>
        private const int ERROR_NONE = -1;

        private const int ERROR_JSON = 0;

        private const int ERROR_TIMEOUT = 1;

        private const int ERROR_DATA_EXPECTED = 2;

        private const int ERROR_DATA_UNEXPECTED = 3;

        private const int ERROR_CONNECTION = 4;

        private const int ERROR_BANNED = 5;

        private const int ERROR_SESSION = 6;

        private const int ERROR_MAINTENANCE = 7;

        private const int ERROR_SYSTEM = 8;

        /// <summary>
        /// Values of _state. Idle means nothing is in flight, Back means a background-only batch is
        /// in flight, FrontBack means a background batch is in flight and _nextConnData waits for
        /// it, and Front means a foreground request is in flight with more possibly in
        /// _frontQueueList. StateStop is handled by the default branches.
        /// </summary>
        private const int StateStop = -1;

        private const int StateIdle = 0;

        private const int StateBack = 1;

        private const int StateFront = 3;

        private const int StateFrontBack = 2;

        private static RequestManager _instance;

        /// <summary>
        /// Each non-login batch sends the whole list, and success removes only the first
        /// BackLoadCount entries, so items added while a request is in flight stay for the next
        /// batch.
        /// </summary>
        private List<SingleRequestData> _backLoadingList;

        private string _userID;

        private IEnumerator _connectionRoutine;

        private IEnumerator _timeoutRoutine;

        private int _retryCount;

        private int _state;

        private bool _isFront;

        private bool _isErrorShown;

        private ConnectionBase _nextConnData; // if state = 2 then this is next after back is completed

        /// <summary>
        /// Foreground requests that arrived while another foreground request was pending, drained
        /// first-in first-out by NextConnection.
        /// </summary>
        private List<ConnectionBase> _frontQueueList;

        /// <summary>
        /// The connection whose reply is awaited. The reply handler reads its BackLoadCount and
        /// callback, and RetryConnection resends it.
        /// </summary>
        private ConnectionBase _currentConnData;

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the manager.
        /// </summary>
        private RequestManager()
        {
            this.Reset();
        }

        public static RequestManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new RequestManager();
            }

            return _instance;
        }

        public string SessKey { get; private set; }

        /// <summary>
        /// Clears queues, retry counter and error flag and returns to idle. It does not stop
        /// coroutines already running and leaves the user ID and session key as they are.
        /// </summary>
        public void Reset()
        {
            this._retryCount = 0;
            this._backLoadingList = new List<SingleRequestData>();
            this._state = StateIdle;
            this._isFront = false;
            this._isErrorShown = false;
            this._currentConnData = null;
            this._nextConnData = null;
            this._frontQueueList = new List<ConnectionBase>();
        }

        public void SetUserSession(string userID, string sessKey)
        {
            this._userID = userID;
            this.SessKey = sessKey;
        }

        /// <summary>
        /// A null payload becomes an empty ActionData. A batch starts at once only when idle, with
        /// the indicator flag set to background. In every other state the item waits and is bundled
        /// into the next non-login request that starts.
        /// </summary>
        public void AddBackLoadingData(string actType, ActionData actData)
        {
            if (actData == null)
            {
                actData = new ActionData();
            }
            SingleRequestData requestData = new SingleRequestData(actType, actData);
            this._backLoadingList.Add(requestData);
            if (this._state == StateIdle)
            {
                this._isFront = false;
                this._state = StateBack;
                this.StartConnection(null, true);
            }
        }

        /// <summary>
        /// Wraps the payload as a login connection, which is sent without the background list and
        /// whose reply is converted to T for the callback.
        /// </summary>
        public void LoginRequest<T>(BaseRequestData reqData, Action<T> callback)
        {
            ConnectionData connData = new ConnectionData(reqData, new CallbackData<T>(callback), true);
            this.RegisterFrontLoading(connData);
        }

        /// <summary>
        /// Stamps session counters into ActionData payloads, then hands off to the shared private
        /// overload. The callback gets no reply data.
        /// </summary>
        public void ActionRequest(string actType, BaseActionData actData, Action callback)
        {
            if (actData is ActionData)
            {
                ((ActionData) actData).SetSessionData();
            }
            
            SingleRequestData requestData = new SingleRequestData(actType, actData);
            this.ActionRequest(requestData, new CallbackData(callback));
        }

        /// <summary>
        /// Same as the overload above, but the reply's RetData is converted to T and passed to the
        /// callback.
        /// </summary>
        public void ActionRequest<T>(string actType, BaseActionData actData, Action<T> callback)
        {
            if (actData is ActionData)
            {
                ((ActionData) actData).SetSessionData();
            }
            
            SingleRequestData requestData = new SingleRequestData(actType, actData);
            this.ActionRequest(requestData, new CallbackData<T>(callback));
        }

        private void ActionRequest(SingleRequestData requestData, CallbackData callback)
        {
            ConnectionData connData = new ConnectionData(requestData, callback, false);
            this.RegisterFrontLoading(connData);
        }
        
        /// <summary>
        /// Decides when a foreground request runs. When idle it is sent now. In Back the background
        /// batch keeps flying and the request is parked in _nextConnData. In Front or FrontBack it
        /// is appended to the queue.
        /// </summary>
        private void RegisterFrontLoading(ConnectionBase connData)
        {
            switch (this._state)
            {
                case StateIdle:
                    this._state = StateFront;
                    this._isFront = true;
                    this.ShowLoading();
                    this.StartConnection(connData, true);
                    break;
                // Hide runs while _isFront is still false, so the background indicator is cleared
                // before the foreground one is shown.
                case StateBack:
                    this.HideLoading();
                    this._isFront = true;
                    this.ShowLoading();
                    this._state = StateFrontBack;
                    this._nextConnData = connData;
                    break;
                case StateFrontBack:
                case StateFront:
                    this._frontQueueList.Add(connData);
                    break;
            }
        }
        
        /// <summary>
        /// Called after each successful reply. Back keeps flushing while background items remain,
        /// FrontBack releases the parked request, Front drains the queue one entry at a time, and
        /// anything else falls back to idle.
        /// </summary>
        private void NextConnection()
        {
            switch (this._state)
            {
                case StateBack:
                    if (this._backLoadingList.Count > 0)
                    {
                        this.StartConnection(null, true);
                    }
                    else
                    {
                        this._state = StateIdle;
                    }
                    break;

                // The parked request's batch also carries every background item still in the list.
                case StateFrontBack:
                    this._state = StateFront;
                    this.StartConnection(this._nextConnData, true);
                    this._nextConnData = null;
                    break;

                case StateFront:
                    if (this._frontQueueList.Count > 0)
                    {
                        this.ShowLoading();
                        this.StartConnection(this._frontQueueList[0], true);
                        this._frontQueueList.RemoveAt(0);
                    }
                    else
                    {
                        this._currentConnData = null;
                        this._state = StateIdle;
                    }
                    break;
                default:
                    // idle, or stop
                    this._state = StateIdle;
                    break;
            }
        }

        private void ShowLoading()
        {
            MainLoader.ShowLoading(this._isFront, true);
        }

        private void HideLoading()
        {
            MainLoader.ShowLoading(this._isFront, false);
        }

        /// <summary>
        /// Builds the payload and launches the request and timeout coroutines. A null connData
        /// becomes an empty placeholder connection with no request or callback, used only to flush
        /// background items.
        /// </summary>
        private void StartConnection(ConnectionBase connData, bool refreshRetry)
        {
            // prepare connection
            if (connData != null)
            {
                this._currentConnData = connData;
            }
            else
            {
                this._currentConnData = new ConnectionData(); // this will just be to start connection
            }

            string requestString = string.Empty;

            if (this._currentConnData.IsLoginRequest)
            {
                this._currentConnData.BackLoadCount = 0;
                // Reads ReqData from the parameter, which for a login is the same object just
                // stored in _currentConnData.
                requestString = this.GetLoginRequestContainerString(connData.ReqData);
            }
            else
            {
                // Example: three queued background items plus a foreground action give a batch
                // whose Action holds the three items and whose ReqData is the action, with
                // BackLoadCount 3. For a placeholder, ReqData is null. Action is the manager's
                // list itself, not a copy.
                BatchRequestData batchData = new BatchRequestData(this._backLoadingList, (SingleRequestData) this._currentConnData.ReqData, this._userID, this.SessKey);
                this._currentConnData.BackLoadCount = this._backLoadingList.Count;
                requestString = this.GetActionRequestContainerString(batchData);
            }

            // Both handles are stored before starting so each routine can stop the other: the
            // reply path stops the timeout, and the timeout stops the request.
            this._connectionRoutine = this.StartConnRoutine(requestString, refreshRetry);
            this._timeoutRoutine = this.StartTimeoutRoutine();
            MainLoader.StartSystemCoroutine(this._connectionRoutine);
            MainLoader.StartSystemCoroutine(this._timeoutRoutine);
        }

        private string GetLoginRequestContainerString(BaseRequestData reqData)
        {
            string requestString = null;

            RequestContainer requester = RequestContainer.GetLoginRequestContainer(reqData);
            requestString = UtilData.CreateDataPackage(JsonConvert.SerializeObject(requester));

            return requestString;
        }

        private string GetActionRequestContainerString(BatchRequestData batchData)
        {
            RequestContainer requester = RequestContainer.GetActionRequestContainer(batchData);
            string requestString = UtilData.CreateDataPackage(JsonConvert.SerializeObject(requester));
            return requestString;
        }

        /// <summary>
        /// Posts the packaged string as the batchrequest form field. On success it trims sent
        /// background items, hides the indicator, runs the callback and advances the state machine.
        /// Transport errors, undecodable replies and non-expected server codes go to HandleError
        /// instead.
        /// </summary>
        private IEnumerator StartConnRoutine(string requestString, bool refreshRetry)
        {
            // The rest of the body runs only on a later resume, after StartConnection has started
            // both routines.
            yield return null;

            // Every caller in this code passes true, so each send restores the full attempt count.
            if (refreshRetry)
            {
                this._retryCount = MAX_RETRY;
            }

            // create request
            WWWForm form = new WWWForm();
            form.AddField("batchrequest", requestString);

            // proceed request
            string url = ServerActionRequestUrl;
            using (WWW conn = new WWW(url, form))
            {
                yield return conn;

                // The reply came before the timeout, so the timeout is cancelled and both handles
                // are cleared.
                MainLoader.StopSystemCoroutine(this._timeoutRoutine);
                this._connectionRoutine = null;
                this._timeoutRoutine = null;

                if (string.IsNullOrEmpty(conn.error))
                {
                    // process data
                    ResponseData retjson = null;
                    string jsondata;
                    try
                    {
                        // Any exception from decoding or parsing is reported as ERROR_JSON with
                        // its own code, and the raw text is logged.
                        jsondata = UtilData.DecodeDataPackage(conn.text);
                        Debug.Log("data " + jsondata);
                        retjson = JsonConvert.DeserializeObject<ResponseData>(jsondata);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message);
                        Debug.Log(conn.text);
                        this.HandleError(ERROR_JSON, "#9001");
                        yield break;
                    }

                    // debug error
                    if (retjson.Error != "#0")
                    {
                        // Any code other than #0 is an error. Only ERROR_DATA_EXPECTED goes on to
                        // the callback, and the rest end here in HandleError.
                        int errorType = this.GetErrorTypeMessage(retjson.Error);
                        if (errorType != ERROR_DATA_EXPECTED)
                        {
                            this.HandleError(errorType, retjson.Error);
                            yield break;
                        }
                        
                        // if error is expected, then pass it to the callback but flag it
                        JObject temp = (JObject) retjson.RetData;
                        // The code is stored under the Error key so the callback can detect it.
                        // The cast requires RetData to be a JSON object.
                        temp[ErrorTitle] = retjson.Error;
                        retjson.RetData = temp;
                    }

                    Debug.Log("Connection Completed");
                    // Removes only the items that were sent, from the front of the list. Example:
                    // 3 sent and 2 added meanwhile, so RemoveRange(0, 3) leaves those 2.
                    if (this._currentConnData.BackLoadCount > 0)
                    {
                        this._backLoadingList.RemoveRange(0, this._currentConnData.BackLoadCount);
                    }
                    this.HideLoading();
                    // The callback runs before NextConnection, so any request it registers is
                    // queued against the current state and picked up by the NextConnection call
                    // that follows.
                    ConnectionBase connData = this._currentConnData;
                    connData.ExecuteCallback(retjson.RetData);

                    // if more data, then start connection
                    this.NextConnection();
                }
                else
                {
                    // The WWW error text becomes the message, and the retry popup is offered.
                    this.HandleError(ERROR_CONNECTION, conn.error);
                }
            }
        }

        /// <summary>
        /// Fires after TIMEOUT_DUR unless the reply path stops it first. It cancels the request
        /// coroutine, then either reports a timeout or resends without a popup while attempts
        /// remain.
        /// </summary>
        private IEnumerator StartTimeoutRoutine()
        {
            yield return new WaitForSeconds(TIMEOUT_DUR);
            Debug.Log("Connection Timeout");

            MainLoader.StopSystemCoroutine(this._connectionRoutine);
            this._connectionRoutine = null;
            this._timeoutRoutine = null;

            if (--this._retryCount <= 0)
            {
                this.HandleError(ERROR_TIMEOUT, string.Empty);
            }
            else
            {
                this.HideLoading();
                this.RetryConnection();
            }
        }

        /// <summary>
        /// Handler for the retry popup button. It clears the error flag and sets FrontBack if a
        /// parked request exists, otherwise Front, even when the failed request was a background
        /// batch, then resends.
        /// </summary>
        private void Retry()
        {
            this._isErrorShown = false;
            this._isFront = true;
            this._retryCount = MAX_RETRY;
            this._state = this._nextConnData != null ? StateFrontBack : StateFront;

            this.RetryConnection();
        }

        /// <summary>
        /// Back and Front resend _currentConnData. FrontBack skips it and starts the parked
        /// request, switching to Front, and the background items still go out because the list is
        /// only trimmed on success. Idle or Stop throws, so the state must be set by Retry or left
        /// by an in-flight request.
        /// </summary>
        private void RetryConnection()
        {
            switch (_state)
            {
                case StateBack:
                case StateFront:
                    StartConnection(this._currentConnData, true);
                    break;

                case StateFrontBack:
                    this._state = StateFront;
                    ConnectionBase connData = this._nextConnData;
                    this._nextConnData = null;
                    StartConnection(connData, true);
                    break;

                default:
                    throw new Exception("Invalid State: " + this._state);
            }
        }

        /// <summary>
        /// True when no error popup is pending and no foreground work is pending, that is, when
        /// idle or when only a background batch is in flight.
        /// </summary>
        public bool isRequestDataReady()
        {
            return !this._isErrorShown && (this._state == StateIdle || this._state == StateBack);
        }

        /// <summary>
        /// Shows the popup for the error category and resets to idle in every case. Session and
        /// generic errors discard pending background items, while timeouts, connection errors, bans
        /// and maintenance keep them.
        /// </summary>
        private void HandleError(int errorType, string error)
        {
            Debug.LogWarning("handleError, type : " + errorType + " , message : " + error);

            string msg = string.Empty;

            switch (errorType)
            {
                // Blocking notice with only an OK button, and no retry handler is attached.
                case ERROR_BANNED:
                case ERROR_MAINTENANCE:
                    this.HideLoading();
                    this._isErrorShown = true;
                    msg = errorType == ERROR_MAINTENANCE ? RequestManager.MaintenanceFormat : RequestManager.YouAreBanned;
                    string no = "OK";
                    MainLoader.ShowPopupSystemBlocking(RequestManager.ErrorTitle, msg, no);
                    break;

                // The only branch that offers Retry.
                case ERROR_TIMEOUT:
                case ERROR_CONNECTION:
                    this.HideLoading();
                    this._isErrorShown = true;
                    msg = RequestManager.RetryText;
                    MainLoader.ShowPopupSystem(RequestManager.ErrorTitle, msg, RequestManager.RetryLabel, this.Retry);
                    break;

                // Discards background items and asks the user to log in again.
                case ERROR_SESSION:
                    this.HideLoading();
                    this._backLoadingList.Clear();
                    this._isErrorShown = true;
                    msg = RequestManager.SessionExpiredText;
                    MainLoader.ShowPopupRelogin(RequestManager.ErrorTitle, msg);
                    break;

                // Reached by ERROR_JSON, ERROR_SYSTEM, ERROR_DATA_UNEXPECTED or any other type,
                // and shows the raw code or error text.
                default:
                    this.HideLoading();
                    this._backLoadingList.Clear();
                    this._isErrorShown = true;
                    MainLoader.ShowPopupError(error);
                    break;
            }

            // Idle is set while _isErrorShown stays true, so isRequestDataReady reports false
            // until Retry or Reset clears the flag.
            this._state = StateIdle;
        }
        
        /// <summary>
        /// A null code, or any code not listed, falls to ERROR_DATA_UNEXPECTED, which HandleError
        /// shows as a generic error.
        /// </summary>
        private int GetErrorTypeMessage(string error)
        {
            if (error != null)
            {
                switch (error)
                {
                    case "#2001":
                        return RequestManager.ERROR_MAINTENANCE;

                    case "#2002":
                        return RequestManager.ERROR_BANNED;

                    case "#2003":
                        return RequestManager.ERROR_SESSION;

                    case "#5002":
                    case "#5001":
                    case "#3001":
                    case "#3003":
                    case "#5003":
                        return RequestManager.ERROR_SYSTEM;

                    case "#2004":
                        return RequestManager.ERROR_DATA_EXPECTED;
                }
            }

            // return default data unexpected
            return RequestManager.ERROR_DATA_UNEXPECTED;
        }

        /// <summary>
        /// Outer envelope serialized to JSON. RequestMode tells whether StringRequestData holds a
        /// login payload or a batch.
        /// </summary>
        public class RequestContainer
        {
            public enum RequestModeEnum : int
            {
                LOGIN = 1,
                ACTION = 2,
            }
            
            public int RequestMode;
            
            public object StringRequestData;
            
            /// <summary>
            /// A batch is wrapped with RequestMode 2 and a login payload with RequestMode 1.
            /// </summary>
            public static RequestContainer GetActionRequestContainer(object content)
            {
                RequestContainer container = new RequestContainer();
                container.RequestMode = (int) RequestModeEnum.ACTION;
                container.StringRequestData = content;
                return container;
            }

            public static RequestContainer GetLoginRequestContainer(object content)
            {
                RequestContainer container = new RequestContainer();
                container.RequestMode = (int) RequestModeEnum.LOGIN;
                container.StringRequestData = content;
                return container;
            }
        }

        [Serializable]
        public class BaseActionData
        {
        }

        [Serializable]
        public class ActionData : BaseActionData
        {
            public int IncSession;

            public int SessionTime;

            /// <summary>
            /// If a last session time is recorded, Process runs and RepeatSession and
            /// SessionTimeSum are copied; otherwise both are zero. Consume runs in both cases,
            /// after the values are read.
            /// </summary>
            public void SetSessionData()
            {
                UserDataPersistenceSystem.UserSessionData currentSession = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().Session;
                if (currentSession.SessionTimeLast != 0)
                {
                    currentSession.Process();
                    this.IncSession = currentSession.RepeatSession;
                    this.SessionTime = currentSession.SessionTimeSum;
                }
                else
                {
                    this.IncSession = 0;
                    this.SessionTime = 0;
                }
                currentSession.Consume();
            }
        }
        
        public class BaseReturnData
        {
        }

        /// <summary>
        /// Payload of a non-login request: the background items, the optional foreground request,
        /// and the credentials set by SetUserSession.
        /// </summary>
        [Serializable]
        public class BatchRequestData
        {
            public List<SingleRequestData> Action;

            public SingleRequestData ReqData;

            public string UserID;

            public string SessKey;
            
            public BatchRequestData(string userID, string sessKey)
            {
                this.UserID = userID;
                this.SessKey = sessKey;
                this.Action = new List<SingleRequestData>();
                this.ReqData = null;
            }

            public BatchRequestData(List<SingleRequestData> action, string userID, string sessKey)
            {
                this.Action = action;
                this.UserID = userID;
                this.SessKey = sessKey;
                this.ReqData = null;
            }

            public BatchRequestData(List<SingleRequestData> action, SingleRequestData reqData, string userID, string sessKey)
            {
                this.ReqData = reqData;
                this.Action = action;
                this.UserID = userID;
                this.SessKey = sessKey;
            }
        }

        [Serializable]
        public class BaseRequestData
        {
            public BaseActionData ActData;

            public string ActType;

            public BaseRequestData(string actType, BaseActionData actData)
            {
                this.ActType = actType;
                this.ActData = actData;
            }
        }

        /// <summary>
        /// ActId and Timestamp are assigned once at construction, so a background item keeps the
        /// same values when it is resent after a failure.
        /// </summary>
        public class SingleRequestData : BaseRequestData
        {
            public string ActId;

            public int Timestamp;

            public SingleRequestData(string actType, BaseActionData actData) : base(actType, actData)
            {
                this.ActId = UtilGeneral.GetGUID();
                this.Timestamp = UtilTime.GetCurrentTimestamp();
            }
        }

        /// <summary>
        /// Untyped callback wrapper, whose Execute ignores the reply data.
        /// </summary>
        public class CallbackData
        {
            private Action _directCallback;

            public CallbackData()
            {
            }

            public CallbackData(Action callback)
            {
                this._directCallback = callback;
            }

            public virtual void Execute(JToken retData)
            {
                UtilGeneral.ExecuteCallback(ref this._directCallback);
            }
        }

        public class CallbackData<T> : CallbackData
        {
            private Action<T> _dataCallback;

            public CallbackData(Action<T> callback)
            {
                this._dataCallback = callback;
            }

            public override void Execute(JToken retData)
            {
                // Converts the reply token to T with Json.NET before calling the typed callback.
                // For an expected-error reply, the token still includes the added Error key.
                T data = retData.ToObject<T>();
                UtilGeneral.ExecuteCallback<T>(ref this._dataCallback, data);
            }
        }

        /// <summary>
        /// Per-request data: whether it is a login, its payload, and how many background items its
        /// batch sent.
        /// </summary>
        public abstract class ConnectionBase
        {
            public bool IsLoginRequest;

            public BaseRequestData ReqData;

            public int BackLoadCount; // relevant to back loading only

            public Action DirectCallback;

            public abstract void ExecuteCallback(JToken retData);

            public ConnectionBase()
            {
                this.IsLoginRequest = false;
            }

            public ConnectionBase(BaseRequestData reqData, bool isLoginRequest)
            {
                this.ReqData = reqData;
                this.IsLoginRequest = isLoginRequest;
            }
        }

        /// <summary>
        /// The parameterless form is the flush placeholder, with no request and no callback, so its
        /// reply is dropped.
        /// </summary>
        public class ConnectionData : ConnectionBase
        {
            public CallbackData Callback;
            
            public ConnectionData() : base()
            {
            }

            public ConnectionData(BaseRequestData reqData, CallbackData callback, bool isLoginRequest) : base(reqData, isLoginRequest)
            {
                this.Callback = callback;
            }

            public override void ExecuteCallback(JToken retData)
            {
                if (this.Callback != null)
                {
                    this.Callback.Execute(retData);
                }
            }
        }

        /// <summary>
        /// Decoded reply shape. RetData goes to the callback, Error is compared against #0, and
        /// RetType is not read here.
        /// </summary>
        public class ResponseData
        {
            public JToken RetData;

            public string Error = string.Empty;

            public string RetType = string.Empty;
        }
    }
}
