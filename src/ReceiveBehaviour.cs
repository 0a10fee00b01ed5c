/*
 * Collects incoming messages in a synchronized queue and hands them out once per frame from Update
 * to handlers registered by message type. The messages are packets, a connection signal and socket
 * exceptions. A handler registered for a type receives every message whose runtime type is
 * assignable to it. For each runtime type, the combined delegate is built on first use and cached,
 * and any new registration empties that cache. Subclasses register with Receive<T>, wire
 * OnPacketReceived, OnConnected and OnException to their transport events, and override OnUpdate,
 * which runs after the queue is drained.
 */
using Renvetra.IO.Transport;
using System.Collections.Generic;
using System.Collections;
using System.Net.Sockets;
using System;
using UnityEngine;

namespace TELVILIO
{
  public class ReceiveBehaviour : MonoBehaviour
  {
    /// <summary>
    /// The private constructor makes Instance the only value of this class, so its type works
    /// purely as the key for connection handlers.
    /// </summary>
    protected class Connected
    {
      private Connected() { }
      public static Connected Instance = new Connected();
    }

    protected delegate void HandleMessage(object message);

    private readonly Dictionary<Type, List<HandleMessage>> _handlers =
      new Dictionary<Type, List<HandleMessage>>();

    private readonly Dictionary<Type, HandleMessage> _cache =
      new Dictionary<Type, HandleMessage>();

    private readonly Queue _received =
      Queue.Synchronized(new Queue());

    protected void Update()
    {
      // Drains every queued message before OnUpdate, including any that a handler enqueues while
      // this loop runs.
      while (_received.Count > 0)
      {
        Handle(_received.Dequeue());
      }

      OnUpdate();
    }

    protected void Receive<T>(Action<T> handler)
    {
      // The cast always succeeds because dispatch only calls handlers whose registered type is
      // assignable from the message's runtime type.
      Receive(typeof(T), (object msg) => { handler((T) msg); });
    }

    protected void Receive(Type type,
                           HandleMessage handler)
    {
      List<HandleMessage> handlers;
      if (!_handlers.TryGetValue(type, out handlers))
      {
        handlers = new List<HandleMessage>();
        _handlers.Add(type, handlers);
      }

      handlers.Add(handler);
      // Cached combined delegates were built without the new handler, so they must be rebuilt on
      // the next dispatch.
      ClearCache();
    }

    protected void OnPacketReceived(IBufferPacket packet)
    {
      Receive((object)packet);
    }

    protected void OnConnected()
    {
      Receive((object)Connected.Instance);
    }

    protected void OnException(SocketException se)
    {
      Receive((object)se);
    }

    protected virtual void OnUpdate()
    {
    }

    private void Receive(object message)
    {
      _received.Enqueue(message);
    }

    private HandleMessage UpdateCacheForEventClassifier(object message)
    {
      HandleMessage result = null;

      Type messageType = message.GetType();
      // A message can match several keys, such as a base type and its derived type, and then
      // collects all their handlers in dictionary enumeration order.
      foreach (var handler in _handlers)
      {
        if (handler.Key.IsAssignableFrom(messageType))
        {
          var funcs = handler.Value;
          foreach (var func in funcs)
          {
            result += func;
          }
        }
      }

      // A null result is cached too, so message types with no handler are not rescanned on every
      // message.
      _cache.Add(messageType, result);

      return result;
    }

    private void Handle(object message)
    {
      HandleMessage func = null;

      Type type = message.GetType();
      if (!_cache.TryGetValue(type, out func))
      {
        func = UpdateCacheForEventClassifier(message);
      }

      if (func != null)
      {
        func(message);
      }
    }

    private void ClearCache()
    {
      _cache.Clear();
    }
  }
}
