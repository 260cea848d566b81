// Stand-in for Mirror (networking), host mode in one process: the host's client sends its messages straight to the
// handler that the server registered for their type, with the host's connection. The manager's callbacks come in
// Mirror's order; there is no transport and no second client.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
  public interface NetworkMessage { }

  public enum SceneOperation { Normal, LoadAdditive, UnloadAdditive }

  public class NetworkBehaviour : MonoBehaviour { }

  public class NetworkIdentity : MonoBehaviour
  {
    public uint netId;
    public readonly List<NetworkConnection> observers = new List<NetworkConnection>();
  }

  public class NetworkConnection
  {
    public int connectionId;
    public bool isReady;
    public NetworkIdentity identity;
    public readonly HashSet<NetworkIdentity> observing = new HashSet<NetworkIdentity>();

    public override string ToString() => $"connection({connectionId})";
  }

  public static class NetworkServer
  {
    private static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();
    private static readonly List<NetworkIdentity> spawned = new List<NetworkIdentity>();
    private static uint nextNetId;
    internal static NetworkConnection localConnection;

    internal static void Listen()
    {
      handlers.Clear();
      spawned.Clear();
      nextNetId = 1;
      localConnection = new NetworkConnection();
    }

    /// <summary>
    /// A second registration for a type silently replaces the first; Mirror logs a warning when it
    /// replaces a handler.
    /// </summary>
    public static void RegisterHandler<T>(Action<NetworkConnection, T> handler) where T : struct, NetworkMessage =>
      handlers[typeof(T)] = handler;

    internal static void Receive<T>(T message)
    {
      if (handlers.TryGetValue(typeof(T), out Delegate handler)) ((Action<NetworkConnection, T>)handler)(localConnection, message);
      else Debug.Log($"NetworkServer: no handler for {typeof(T)}");
    }

    public static void Spawn(GameObject obj)
    {
      // A NetworkIdentity is added if the object has none; Mirror's Spawn logs an error and spawns
      // nothing then.
      NetworkIdentity identity = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
      identity.netId = nextNetId++;
      spawned.Add(identity);
      if (localConnection.isReady) Observe(localConnection, identity);
    }

    private static void Observe(NetworkConnection conn, NetworkIdentity identity)
    {
      conn.observing.Add(identity);
      identity.observers.Add(conn);
    }

    internal static void SetClientReady(NetworkConnection conn)
    {
      conn.isReady = true;
      foreach (NetworkIdentity identity in spawned) Observe(conn, identity);
    }

    public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
    {
      // This always returns true, replacing any earlier player; Mirror returns false when the
      // player lacks a NetworkIdentity or the connection already has a player.
      Spawn(player);
      conn.identity = player.GetComponent<NetworkIdentity>();
      return true;
    }

    internal static void DestroyPlayerForConnection(NetworkConnection conn)
    {
      if (conn.identity == null) return;
      spawned.Remove(conn.identity);
      conn.observing.Remove(conn.identity);
      GameObject.scene.Remove(conn.identity.gameObject);
      conn.identity = null;
    }
  }

  public static class NetworkClient
  {
    public static NetworkConnection connection;

    public static void Send<T>(T message) where T : struct, NetworkMessage => NetworkServer.Receive(message);
  }

  public class NetworkManager : MonoBehaviour
  {
    public string networkAddress = "localhost";
    public GameObject playerPrefab;

    public virtual void OnValidate() { }
    public virtual void Awake() { }
    public virtual void Start() { }
    public virtual void LateUpdate() { }
    public virtual void OnDestroy() { }
    public virtual void ConfigureHeadlessFrameRate() { }
    public virtual void OnApplicationQuit() { }
    public virtual void ServerChangeScene(string newSceneName) { }
    public virtual void OnServerChangeScene(string newSceneName) { }
    public virtual void OnServerSceneChanged(string sceneName) { }
    public virtual void OnClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling) { }
    public virtual void OnClientSceneChanged() { }
    public virtual void OnServerConnect(NetworkConnection conn) { }
    public virtual void OnServerReady(NetworkConnection conn) => NetworkServer.SetClientReady(conn);
    public virtual void OnServerError(NetworkConnection conn, Exception exception) { }
    public virtual void OnClientDisconnect() { }
    public virtual void OnClientError(Exception exception) { }
    public virtual void OnClientNotReady() { }
    public virtual void OnStartHost() { }
    public virtual void OnStartServer() { }
    public virtual void OnStartClient() { }
    public virtual void OnStopHost() { }
    public virtual void OnStopServer() { }
    public virtual void OnStopClient() { }

    public virtual void OnServerAddPlayer(NetworkConnection conn) =>
      NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));

    public virtual void OnServerDisconnect(NetworkConnection conn) => NetworkServer.DestroyPlayerForConnection(conn);

    public virtual void OnClientConnect() => OnClientConnect(NetworkClient.connection);

    // the host's client gets ready and asks for its player
    public virtual void OnClientConnect(NetworkConnection conn)
    {
      OnServerReady(conn);
      OnServerAddPlayer(conn);
    }

    // no start positions in the scene
    public Transform GetStartPosition() => null;

    public void StartHost()
    {
      NetworkServer.Listen();
      OnStartServer();
      OnStartHost();
      NetworkClient.connection = NetworkServer.localConnection;
      OnStartClient();
      OnServerConnect(NetworkClient.connection);
      OnClientConnect();
    }

    public void StopHost()
    {
      OnServerDisconnect(NetworkClient.connection);
      OnClientDisconnect();
      OnStopHost();
      OnStopClient();
      OnStopServer();
      NetworkClient.connection = null;
    }
  }
}
