/*
 * Owns the two game-server socket connections, matchmaking and match, and routes calls to them by
 * server index. Initialize reads the host URL from SystemStatic once and builds both controllers
 * on their own ports. It stores them in an array used for per-frame pumping and in a dictionary
 * used for lookup. Unity's Update then drives each controller every frame, while the connect,
 * disconnect and callback setters pick a controller by index and do nothing for an unknown index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TELVILIO {
    public class GameServerSocketManager : MonoBehaviour
    {
        private const int _portMatchmaking = 12005;
        private const int _portMatch = 12000;

        public MatchmakingSocketController Matchmaking { get; private set; }
        public MatchSocketController Match { get; private set; }

        private SocketController[] _socketControllers;
        private Dictionary<int, SocketController> _sockets;
        private bool _isInit = false;

        public void Initialize()
        {
            // Repeat calls return at once, so the controllers are created only once.
            if (!_isInit)
            {
                _isInit = true;

                string url = BaseInstanceSystem<SystemStatic>.GetInstance().General.SocketHostUrl;

                Matchmaking = new MatchmakingSocketController(url, _portMatchmaking);
                Match = new MatchSocketController(url, _portMatch);

                // The array index and the dictionary key are both the ConstSync server index, so the
                // values have to stay 0 and 1 to fit this two-slot array.
                _socketControllers = new SocketController[2];
                _socketControllers[ConstSync.ServerMatchmaking] = Matchmaking;
                _socketControllers[ConstSync.ServerMatch] = Match;

                _sockets = new Dictionary<int, SocketController>();
                _sockets.Add(ConstSync.ServerMatchmaking, Matchmaking);
                _sockets.Add(ConstSync.ServerMatch, Match);
            }
        }

        private void Update()
        {   
            // Update can run before Initialize, while the array is still null.
            if (!_isInit)
            {
                return;
            }

            for (int i = 0; i < _socketControllers.Length; ++i)
            {
                _socketControllers[i].Update();
            }
        }

        /// <summary>
        /// The lookup methods read _sockets, which exists only after Initialize; an unknown index
        /// yields false here.
        /// </summary>
        public bool IsConnected(int serverType)
        {
            SocketController socket;
            return _sockets.TryGetValue(serverType, out socket) && socket.IsConnected;
        }

        public void Connect(int serverType, Action<bool> onConnected) {

            SocketController socket;
            // For an unknown index the controller's Connect is never called, so onConnected is
            // never invoked; Disconnect behaves the same way.
            if (_sockets.TryGetValue(serverType, out socket))
            {
                socket.Connect(onConnected);
            }
        }
        
        public void Disconnect(int serverType, Action onDisconnected) {

            SocketController socket;
            if (_sockets.TryGetValue(serverType, out socket))
            {
                socket.Disconnect(onDisconnected);
            }
        }
        
        public void DisconnectAll() {
            
            if(!_isInit)
            {
                return;
            }
            
            for (int i = 0; i < _socketControllers.Length; ++i) {
                // Only connected sockets are closed, and no completion callback is passed.
                if (_socketControllers[i].IsConnected) {
                    _socketControllers[i].Disconnect(null);
                }
            }
        }

        public void SetFailedRequestCallback(int serverType, Action<string> onRequestFailed) {

            SocketController socket;
            if (_sockets.TryGetValue(serverType, out socket)) {
                // The assignment replaces any callback set earlier for that server rather than
                // adding to it.
                socket.OnFailResponse = onRequestFailed;
            }
        }

        public void SetSocketErrorCallback(int serverType, Action<bool, string> onSocketError) {
            
            SocketController socket;
            if (_sockets.TryGetValue(serverType, out socket)) {
                socket.OnSocketError = onSocketError;
            }
        }

    }

}
