/*
 * Carries typed messages between a TCP transport agent and subclass handlers, and answers each
 * connect and disconnect request through a callback. The transport's packet and socket-error
 * events only push objects onto a synchronized queue. Update drains that queue on the caller's
 * thread, finds each message's handlers by runtime type, and then sends the queued outgoing bytes.
 * Handlers are registered per type and merged into one cached delegate for each concrete message
 * type. Every packet is read as JSON into a SyncServerResponse, which subclasses handle by
 * overriding HandleResponse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Renvetra.IO.Transport;
using Renvetra.IO.Transport.Sockets;
using Newtonsoft.Json;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Handle socket communication with server and manage callback for response.
    /// </summary>
    public abstract class SocketController
    {
        /// <summary>
        /// Untyped handler signature: Receive&lt;T&gt; wraps typed handlers in it, and Handle
        /// merges several of them into one multicast instance per message type.
        /// </summary>
        protected delegate void HandleMessage(object message);
        /// <summary>
        /// Receives the Error text of each decoded response whose Success is false; Disconnect sets
        /// it back to null.
        /// </summary>
        public Action<string> OnFailResponse { get; set; }
        /// <summary>
        /// Receives (canRecover, message) for each SocketException the registered handler
        /// processes; Disconnect sets it back to null.
        /// </summary>
        public Action<bool, string> OnSocketError { get; set; }

        public bool IsConnected
        {
            get { return _tcpAgent.IsConnected;  }
        }

        /// <summary>
        /// Both sizes are only passed to the transport agent's constructor.
        /// </summary>
        private const int BufferSize = 65536;
        private const int WriteSize = 8192;
        /// <summary>
        /// Check interval and timeout (1 and 3) that ResendRequestUntil hands to
        /// UtilGeneral.RunUntil.
        /// </summary>
        const float ResponseCheckTime = 1f;
        const float ResponseTimeout = 3f;

        // To cache getting message handler handled.
        private Dictionary<Type, List<HandleMessage>> _handlers;
        /// <summary>
        /// Key is a message's exact runtime type; value is the merged delegate of every handler
        /// whose registered type is assignable from it. A null value is stored too, so types with
        /// no handler skip the rebuild.
        /// </summary>
        private Dictionary<Type, HandleMessage> _cache;

        /// <summary>
        /// Filled from transport events and emptied only in Update; the Synchronized wrapper makes
        /// enqueue and dequeue share one lock.
        /// </summary>
        protected Queue _received;
        protected Queue _outgoingData;

        private Renvetra.IO.Transport.Sockets.TcpTransportAgent _tcpAgent;
        private string _socketUrl;
        private int _socketPort;

        /// <summary>
        /// At most one resend loop is tracked; ResendRequestUntil stops the previous one before it
        /// starts another.
        /// </summary>
        private Coroutine _checkRoutine;
        /// <summary>
        /// Set by Connect and fired either by the agent's OnConnected event or by the
        /// connection-refused branch in the SocketException handler.
        /// </summary>
        private Action<bool> _onConnected;
        private Action _onDisconnected;

        public SocketController(string url, int port)
        {
            _handlers = new Dictionary<Type, List<HandleMessage>>();
            _cache = new Dictionary<Type, HandleMessage>();
            _received = Queue.Synchronized(new Queue());
            _outgoingData = Queue.Synchronized(new Queue());

            // initalize socket
            _tcpAgent = new TcpTransportAgent(BufferSize, WriteSize);

            // These handlers only enqueue or forward callbacks, so message handling waits for the
            // next Update.
            _tcpAgent.OnPacketReceived += OnPacketReceived;
            _tcpAgent.OnSocketException += OnException;
            _tcpAgent.OnConnected += OnConnected;
            _tcpAgent.OnDisconnected += OnDisconnected;

            _socketUrl = url;
            _socketPort = port;

            // The base constructor runs before a subclass constructor body, so these two handlers
            // come first in their type lists.
            RegisterReceive();
        }

        #region Semi General Functions

        #region Serialization

        protected void RegisterReceive()
        {
            Receive<SocketException>((se) =>
            {
                Debug.LogWarning( string.Format("[SocketController] Received socket error: {0} {1}", se.SocketErrorCode, se.Message ) );

                // when try to connect to invlaid port
                if ( !_tcpAgent.IsConnected && se.SocketErrorCode == SocketError.ConnectionRefused)
                {
                    // A refused attempt made while not connected reports false to the pending
                    // Connect callback, on top of the error notification below.
                    UtilGeneral.ExecuteCallback(ref _onConnected, false);
                }

                // try the fail, whether its is recoverable
                bool canRecover = _tcpAgent.ResolveSocketFailure(se);
                var onSocketError = OnSocketError;

                // When the agent cannot recover, the disconnect is requested before the observer
                // is told, so the observer then receives canRecover as false.
                if (!canRecover)
                {
                    Debug.LogError(se);
                    // Disconnect clears OnSocketError, so the observer is captured above to still
                    // be notified when the failure cannot be recovered.
                    Disconnect(null);
                }

                // notify observer that error has occur
                if (onSocketError != null)
                {
                    onSocketError(canRecover, se.Message);
                }
            });

            // Every packet payload goes through the ByteString overload, which treats it as JSON.
            Receive<IBufferPacket>((packet) =>
            {
                var message = packet.Payload;
                HandleResponse(message);
            }
            );
        }

        /// <summary>
        /// Converts the payload to a string, deserializes it with Json.NET and passes the result to
        /// the SyncServerResponse overload.
        /// </summary>
        protected virtual void HandleResponse(ByteString message)
        {
            var response = JsonConvert.DeserializeObject <SyncServerResponse>(message.ToString());

            HandleResponse(response);
        }

        /// <summary>
        /// The base version only reports failures; subclass overrides act on successful responses.
        /// </summary>
        protected virtual void HandleResponse(SyncServerResponse response)
        {
            if (!response.Success && OnFailResponse != null)
            {
                OnFailResponse(response.Error);
            }
        }
        #endregion

        /// <summary>
        /// The request is serialized again on each repeat and only queued, so the bytes leave on
        /// the next Update rather than during this call.
        /// </summary>
        protected void ResendRequestUntil(ClientRequest request, Func<bool> isValid, Action<bool> onFinished)
        {
            StopRequestChecking();

            _checkRoutine = UtilGeneral.RunUntil(
                () =>
                {
                    var data = ClientRequest.CreateDataSocket(request);
                    EnqueueOutgoingData(data);
                },
                isValid,
                onFinished, ResponseCheckTime, ResponseTimeout);
        }

        protected void StopRequestChecking()
        {
            if (_checkRoutine != null)
            {
                UtilGeneral.StopDelayedExecution(_checkRoutine);
                _checkRoutine = null;
            }
        }
        #endregion

        #region General Functions

        /// <summary>
        /// Connect to server
        /// </summary>
        /// <param name="onConnected"> returning parameter for result of connection, if true then connection is successfully </param>
        public virtual void Connect(Action<bool> onConnected)
        {
            // A call made while already connected gets false, the same value a failed connection
            // gives.
            if (!_tcpAgent.IsConnected)
            {
                IPEndPoint endPoint;
                // _onConnected is only replaced when the endpoint parses; otherwise no connection
                // is attempted.
                if (UtilGeneral.TryParseEndPoint(_socketUrl, _socketPort, out endPoint))
                {
                    _onConnected = onConnected;
                    _tcpAgent.HostEndPoint = endPoint;
                    _tcpAgent.Connect();
                }
            }
            else
            {
                Debug.Log("[SocketBehavior] Socket already connected.");
                UtilGeneral.ExecuteCallback(ref onConnected, false);
            }
        }

        private void OnConnected(bool isConnected)
        {
            UtilGeneral.ExecuteCallback(ref _onConnected, isConnected);
        }
        /// <summary>
        /// Disconnect from server
        /// </summary>
        /// <param name="onDisconnect"></param>
        public virtual void Disconnect(Action onDisconnect)
        {
            // The observers are cleared before teardown, so errors or failed responses arriving
            // later are not reported to them.
            OnFailResponse = null;
            OnSocketError = null;
            
            _onDisconnected = onDisconnect;
            _tcpAgent.Disconnect();
        }

        private void OnDisconnected()
        {
            UtilGeneral.ExecuteCallback(ref _onDisconnected);
        }

        /// <summary>
        /// Update socket send and read activites.
        /// </summary>
        public void Update()
        {
            // Incoming messages are handled before sending, so data queued by a handler goes out
            // in the same Update; both loops check Count again and also take items added
            // meanwhile.
            while (_received.Count > 0)
            {
                Handle(_received.Dequeue());
            }

            while(_outgoingData.Count > 0)
            {
                SendOutgoingData(_outgoingData.Dequeue());
            }
        }

        void SendOutgoingData(object data)
        {
            _tcpAgent.WrapAndSend((ByteString)data);
        }

        /// <summary>
        /// Queuing data send to server.
        /// </summary>
        /// <param name="data"></param>
        public void EnqueueOutgoingData(ByteString data)
        {
            _outgoingData.Enqueue(data);
        }

        /// <summary>
        /// When message type arrive, callback associated to this type will be called.
        /// </summary>
        /// <typeparam name="T">Type of message that is to be handled</typeparam>
        /// <param name="handler">Handler that will handle incoming message onces message type is recognized.</param>
        protected void Receive<T>(Action<T> handler)
        {
            // The cast cannot fail, because Handle only invokes handlers whose registered type is
            // assignable from the message's runtime type.
            Receive(typeof(T), message => handler((T) message));
        }

        /// <summary>
        /// When message type arrive, callback associated to this type will be called.
        /// </summary>
        /// <param name="type">Type of message that is to be handled</param>
        /// <param name="handler">Handler that will handle incoming message onces message type is recognized.</param>
        protected void Receive(Type type, HandleMessage handler)
        {
            List<HandleMessage> messageHandlers;
            if (!_handlers.TryGetValue(type, out messageHandlers))
            {
                messageHandlers = new List<HandleMessage>();
                _handlers.Add(type, messageHandlers);
            }

            messageHandlers.Add(handler);
            // A new handler may belong in merged delegates that are already cached, so the whole
            // cache is rebuilt on demand.
            ClearCache();
        }

        protected void OnPacketReceived(IBufferPacket packet)
        {
            Receive(packet);
        }

        protected void OnException(SocketException se)
        {
            Receive(se);
        }

        /// <summary>
        /// Both transport callbacks resolve to this object overload, because the argument is not an
        /// Action; it only queues.
        /// </summary>
        void Receive(object message)
        {
            _received.Enqueue(message);
        }

        HandleMessage UpdateCacheForEventClassifier(object message)
        {
            var classifierHandler = (HandleMessage) null;

            var messageType = message.GetType();
            // Every registered type is tested, so a message reaches the handlers for its own type,
            // its base types and its interfaces; for example, any packet class implementing
            // IBufferPacket reaches the IBufferPacket handler.
            foreach (var handler in _handlers)
            {
                if (!handler.Key.IsAssignableFrom(messageType))
                    continue;

                var handlerList = handler.Value;
                foreach (var messageHandler in handlerList)
                    classifierHandler += messageHandler;
            }

            // Add is safe here, because Handle only calls this after a failed lookup for the same
            // type.
            _cache.Add(messageType, classifierHandler);
            return classifierHandler;
        }

        void Handle(object message)
        {
            var classifierHandler = (HandleMessage) null;

            var messageType = message.GetType();
            // Lookup uses the exact runtime type, so each distinct concrete class builds its own
            // entry once.
            if (!_cache.TryGetValue(messageType, out classifierHandler))
                classifierHandler = UpdateCacheForEventClassifier(message);

            if (classifierHandler != null)
                classifierHandler(message);
        }

        void ClearCache()
        {
            _cache.Clear();
        }
        #endregion
    }
}
