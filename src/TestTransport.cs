/*
 * Drives a TCP room protocol by hand from the inspector context menu: connect, join, start round,
 * end round and finish match. The transport agent's packet and socket exception events feed
 * ReceiveBehaviour's queue, so the handlers registered in Start run later from Update. Each packet
 * payload is deserialized from JSON into a SyncServerResponse. HandleResponse then moves the room
 * state IDLE → JOINED → GAME_STARTED → ROUND_STARTED → GAME_STARTED → IDLE as Join, StartMatch,
 * StartRound, EndRound and EndMatch replies arrive. Each send method checks the current state
 * first, and the state changes only on server replies.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Renvetra.IO.Transport;
using Renvetra.IO.Transport.Sockets;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace TELVILIO
{
  public class TestTransport : ReceiveBehaviour
  {
    [Header("Config")]
    [SerializeField] private string _host = "127.0.0.1";
    [SerializeField] private int _port = 12000;
    [SerializeField] private int _bufferSize = 65536;
    [SerializeField] private int _writeSize = 8192;

    [Header("Messages")]
    [SerializeField] private string _userID = "12345";
    [SerializeField] private string _roomID;
    [SerializeField] private RoomState _state;

    public enum RoomState
    {
      IDLE,
      JOINED,
      GAME_STARTED,
      ROUND_STARTED,
    }

    private TcpTransportAgent _tcpAgent;

    public void Start()
    {
      _tcpAgent = new TcpTransportAgent(_bufferSize, _writeSize);
      // These base methods only enqueue; nothing is handled on the transport's callback path.
      _tcpAgent.OnPacketReceived += OnPacketReceived;
      _tcpAgent.OnSocketException += OnException;
      _state = RoomState.IDLE;

      Receive<Connected>(_ =>
      {
        Debug.Log("Connected");
      });

      Receive<SocketException>(se =>
      {
        Debug.LogError(se);
      });

        Receive<IBufferPacket> (packet =>
      {
        var dataStr = packet.Payload;
            // The payload's string form must be JSON matching SyncServerResponse.
            var response = JsonConvert.DeserializeObject<SyncServerResponse> (dataStr.ToString ());
        HandleResponse(response);
      });
    }

    [ContextMenu ("Connect")]
    public void Connect ()
    {
      IPEndPoint endPoint;
      // Nothing is sent to the agent if the host resolves to no address.
      if (TryParseEndPoint (_host, _port, out endPoint)) {
        _tcpAgent.HostEndPoint = endPoint;
        _tcpAgent.Connect ();
      }
    }

    [ContextMenu ("Send Join Request")]
    public void SendJoinRequest ()
    {
      if (_state == RoomState.IDLE)
      {
        SendJoin(_userID);
      }
    }

    private void SendJoin (string userID)
    {
      var request = new ClientRequest ();
            request.RequestType = "Join";

            request.Data = new JObject
      {
        { "UserID", userID },
      };

      var packetData = ClientRequest.CreateDataSocket(request);
      _tcpAgent.WrapAndSend(packetData);
    }

    [ContextMenu ("Send Start Round Request")]
    public void SendStartRoundRequest ()
    {
      // Start Round is sent only after StartMatch or EndRound has been received.
      if (_state == RoomState.GAME_STARTED)
      {
        var request = ClientRequest.CreateStartRoundRequest();
        var packetData = ClientRequest.CreateDataSocket(request);
        _tcpAgent.WrapAndSend(packetData);
      }
    }

    [ContextMenu ("Send End Round Request")]
    public void SendEndRoundRequest ()
    {
      if (_state == RoomState.ROUND_STARTED)
      {
        var request = ClientRequest.CreateEndRoundRequest();
        var packetData = ClientRequest.CreateDataSocket(request);
        _tcpAgent.WrapAndSend(packetData);
      }
    }

    [ContextMenu ("Send Finish Match Request")]
    public void SendFinishMatchRequest ()
    {
      // Finish Match is allowed only between rounds, not while a round is running.
      if (_state == RoomState.GAME_STARTED)
      {
        var request = ClientRequest.CreateEndMatchRequest(null);
        var packetData = ClientRequest.CreateDataSocket(request);
        _tcpAgent.WrapAndSend(packetData);
      }
    }

    public static bool TryParseEndPoint (string host, int port, out IPEndPoint endPoint)
    {
      IPAddress ipAddress = null;

      //first if is IP, the second is DNS
      if (!IPAddress.TryParse (host, out ipAddress))
      {
        try
        {
          var addresses = Dns.GetHostEntry (host).AddressList;
          ipAddress = addresses.Length > 0 ? addresses [0] : null;
        }
        catch (SocketException)
        {
          ipAddress = null;
        }
      }

      if (ipAddress != null)
      {
        endPoint = new IPEndPoint (ipAddress, port);
        return true;
      }

      endPoint = null;
      return false;
    }

    public void HandleResponse(SyncServerResponse response)
    {
      // A RetType not listed here leaves the state unchanged.
      switch(response.RetType)
      {
        case "Join":
         // The RoomID is kept only for logging and inspection.
         _roomID = (string) response.RetData["RoomID"];
         Debug.Log(string.Format("Room joined: {0}", _roomID));
         _state = RoomState.JOINED;
         break;

        case "StartMatch":
          _state = RoomState.GAME_STARTED;
          Debug.Log(response.RetData.ToString());
          break;

        case "StartRound":
          _state = RoomState.ROUND_STARTED;
          break;

        case "EndRound":
          _state = RoomState.GAME_STARTED;
          break;

        case "EndMatch":
          _state = RoomState.IDLE;
          break;
      }
    }

  }
}
