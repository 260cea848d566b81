/*
 * Mirror network manager for the ranking game. When the server starts, it spawns a
 * GameStateInterface prefab from Resources across the network, instantiates and initializes a
 * DatabaseAccessor, then registers a handler that turns each incoming ranking message into a
 * QuestionResponse for the game state. The game state must be created first, because the handler
 * forwards to it. connectedUsers holds each player identity's string form: it is added when a
 * player is created and removed on disconnect. The client callbacks only log the objects being
 * observed.
 */
using System.Collections.Generic;
using Mirror;
using Firebase.Firestore;
using UnityEngine;

public class NetworkAccessor : NetworkManager {

  public DatabaseAccessor database;
  public GameStateInterface gameState;
  public List<string> connectedUsers;

  public override void OnStartClient()
  {
    Debug.Log($"OnStartClient");

    base.OnStartClient();
    string objectString = $"OnStartClient:\nNum Objects Observing: {NetworkClient.connection.observing.Count}\n\nObjects: ";
    foreach (NetworkIdentity identity in NetworkClient.connection.observing)
    {
      objectString += $"\n   {identity.name}, {identity.netId}, {identity.observers.Count}";
    }
    Debug.Log(objectString);
  }

  public override void OnStartServer()
  {
    Debug.Log("Starting Server. ");

    base.OnStartServer();
    CreateGameStateInterface();
    InitializeDatabaseAccessor();
    RegisterHandlers();
  }

  private void InitializeDatabaseAccessor()
  {
    GameObject accessor = Resources.Load<GameObject>("DatabaseAccessor");
    // The database accessor is only instantiated locally, not network-spawned.
    database = Instantiate(accessor).GetComponent<DatabaseAccessor>();

    Debug.Log($"Initializing Database Accessor: {database}");
    database.Init();
  }

  private void CreateGameStateInterface()
  {
    GameObject game = Resources.Load<GameObject>("GameStateInterface");
    gameState = Instantiate(game).GetComponent<GameStateInterface>();

    NetworkServer.Spawn(gameState.gameObject);
    Debug.Log($"Loaded Game State Interface: {gameState}");
  }

  private void RegisterHandlers()
  {
    // Only RankingMessage is handled here; any other message type has no handler on this server.
    NetworkServer.RegisterHandler<Messager.RankingMessage>(OnServerGetRanking);

    Debug.Log("Registered Message Handlers on Server");
  }

  private void OnServerGetRanking(NetworkConnection conn, Messager.RankingMessage msg)
  {
    Debug.Log($"Server Received Score from: {conn}\nMessage: {msg}");

    QuestionResponse qR = new QuestionResponse(msg.round, msg.user, msg.ranking, msg.shownRanking);
    AddNewResponseToQuestion(qR);
  }

  private void AddNewResponseToQuestion(QuestionResponse qR)
  {
    gameState.AddResponse(qR);
  }

  #region Server Connections

  public override void OnServerConnect(NetworkConnection conn)
  {
    Debug.Log($"OnServerConnect: Called on Server. {conn}");

    base.OnServerConnect(conn);
    Debug.Log($"user connected: {conn}");
  }

  public override void OnServerDisconnect(NetworkConnection conn)
  {
    Debug.Log($"OnServerDisconnect: Removing Connection {conn}");

    // A connection that never added a player has no identity, so there is nothing to remove from
    // connectedUsers.
    if (conn.identity == null) { 
      Debug.Log($"user disconnected: {conn}"); 
    } else {
      string usernameString = conn.identity.ToString();
      // Remove drops only the first matching string, so duplicate identity names each need their
      // own disconnect. This runs before the base call, which destroys the player in Mirror, so
      // conn.identity is still readable.
      connectedUsers.Remove(usernameString);
      Debug.Log($"Removed user: {usernameString}\nTotal users: {connectedUsers.Count} ");
    }

    base.OnServerDisconnect(conn);
  }

  public override void OnServerAddPlayer(NetworkConnection conn)
  {
    Debug.Log($"OnServerAddPlayer: Adding Player {conn}");

    // Mirror's default creates and adds the player here, so conn.identity is set by the time it is
    // read below.
    base.OnServerAddPlayer(conn);

    string objectString = $"OnServerAddPlayer: Added Player {conn}\nNum Objects Observing: {conn.observing.Count}\n\nObjects: ";
    foreach (NetworkIdentity identity in conn.observing)
    {
      objectString += $"\n   {identity.name}, {identity.netId}, {identity.observers.Count}";
    }
    Debug.Log(objectString);

    string usernameString = conn.identity.ToString();
    connectedUsers.Add(usernameString);
    Debug.Log($"Player Logged in: {usernameString}\nTotal users: {connectedUsers.Count} ");
  }

  #endregion

  #region Client Connections

  public override void OnClientConnect(NetworkConnection conn)
  {
    base.OnClientConnect(conn);

    Debug.Log($"OnClientConnect");
    string objectString = $"OnClientConnect: Added Player {conn}\nNum Objects Observing: {conn.observing.Count}\n\nObjects: ";
    foreach (NetworkIdentity identity in conn.observing)
    {
      objectString += $"\n   {identity.name}, {identity.netId}, {identity.observers.Count}";
    }
    Debug.Log(objectString);
  }

  #endregion
}
