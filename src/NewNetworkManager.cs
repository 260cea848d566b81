using Mirror;
using UnityEngine;

using Auth = Tamarin.FirebaseAuth;

using Firebase.Firestore;

using static Messager;

using System;

using static Enums;


/*
    Documentation: https://mirror-networking.com/docs/Components/NetworkManager.html
    API Reference: https://mirror-networking.com/docs/api/Mirror.NetworkManager.html
*/

public class NewNetworkManager : NetworkManager
{
    /// <summary>
    /// Both are created by OnStartServer. On a client they stay as set in the inspector.
    /// </summary>
    public DatabaseAccessor database;
    public GameStateInterface gameState;

    /// <summary>
    /// Runs on both Server and Client
    /// Networking is NOT initialized when this fires
    /// </summary>
    public override void OnValidate()
    {
        base.OnValidate();
    }

    /// <summary>
    /// Runs on both Server and Client
    /// Networking is NOT initialized when this fires
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Set after base.Awake, so any address entered in the inspector is overridden and clients
        // always connect to localhost.
        networkAddress = "localhost";
    }

    /// <summary>
    /// Runs on both Server and Client
    /// Networking is NOT initialized when this fires
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Runs every frame after Update; logs a heartbeat every 100 frames.
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();

        // fixedTime is cast down to whole seconds for the log.
        if (Time.frameCount % 100 == 0)
            Debug.Log($"NewNetworkManager is working, {(int)Time.fixedTime} seconds in, {Time.frameCount} frames");
    }

    /// <summary>
    /// Runs on both Server and Client
    /// </summary>
    public override void OnDestroy()
    {

        base.OnDestroy();
    }

    /// <summary>
    /// Set the frame rate for a headless server.
    /// <para>Override if you wish to disable the behavior or set your own tick rate.</para>
    /// </summary>
    public override void ConfigureHeadlessFrameRate()
    {
        base.ConfigureHeadlessFrameRate();
    }

    /// <summary>
    /// Called by Unity on the server when the Application ends.
    /// </summary>
    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }


    #region Start & Stop

    /// <summary>
    /// Makes the server switch to a new scene.
    /// </summary>
    public override void ServerChangeScene(string newSceneName)
    {
        base.ServerChangeScene(newSceneName);
    }

    /// <summary>
    /// Called from ServerChangeScene before the new scene starts loading.
    /// </summary>
    /// <param name="newSceneName">The name of the new scene.</param>
    public override void OnServerChangeScene(string newSceneName) 
    {

    }

    /// <summary>
    /// Called on server when a scene is completed loaded, when the scene load was initiated by the server.
    /// <para>Scene changes can cause player objects to be destroyed. The default implementation of OnServerSceneChanged in the NetworkManager is to add a player object for the connection if no player object exists.</para>
    /// </summary>
    /// <param name="sceneName">The name of the new scene.</param>
    public override void OnServerSceneChanged(string sceneName) 
    { 
        
    }

    /// <summary>
    /// Called on the client immediately before the scene change is executed
    /// <para>This allows client to do work / cleanup / prep before the scene changes.</para>
    /// </summary>
    /// <param name="newSceneName">Name of the scene that's about to be loaded</param>
    /// <param name="sceneOperation">Scene operation that's about to happen</param>
    /// <param name="customHandling">true to indicate that scene loading will be handled through overrides</param>
    public override void OnClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling) 
    {

    }

    /// <summary>
    /// Called on clients when a scene has completed loading.
    /// </summary>
    public override void OnClientSceneChanged()
    {
        base.OnClientSceneChanged();
    }

    #endregion

    #region Server System Callbacks

    /// <summary>
    /// Called on the server when a client connects.
    /// <para>Unity calls this on the Server when a Client connects to the Server. Use an override to tell the NetworkManager what to do when a client connects to the server.</para>
    /// </summary>
    /// <param name="conn">Connection from client.</param>
    public override void OnServerConnect(NetworkConnection conn) 
    {
       
    }

    /// <summary>
    /// Called on the server when a client is ready.
    /// <para>The default implementation of this function calls NetworkServer.SetClientReady() to continue the network setup process.</para>
    /// </summary>
    /// <param name="conn">Connection from client.</param>
    public override void OnServerReady(NetworkConnection conn)
    {
        base.OnServerReady(conn);
    }

    /// <summary>
    /// Called on server when a client adds a new player.
    /// <para>Creates a new player object from the playerPrefab.</para>
    /// </summary>
    /// <param name="conn">Connection from client.</param>
    public override void OnServerAddPlayer(NetworkConnection conn)
    {

        // Null when no start positions are registered. The player is then created at the prefab's
        // own position and rotation.
        Transform startPos = GetStartPosition();
    

        GameObject player = startPos != null 
            ? Instantiate(playerPrefab, startPos.position, startPos.rotation)
            : Instantiate(playerPrefab);

        // instantiating a "Player" prefab gives it the name "Player(clone)"
        // => appending the connectionId is WAY more useful for debugging!
        player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
        // Makes the player this connection's identity and spawns it to clients.
        NetworkServer.AddPlayerForConnection(conn, player);
    }

    /// <summary>
    /// Called on the server when a client disconnects.
    /// </summary>
    /// <param name="conn">Connection from client.</param>
    public override void OnServerDisconnect(NetworkConnection conn) 
    {
        base.OnServerDisconnect(conn);
    }

    /// <summary>
    /// Called on server when transport raises an exception.NetworkConnection may be null.
    /// </summary>
    /// <param name="conn">Connection of the client...may be null</param>
    /// <param name="exception">Exception that occurred.</param>
    public override void OnServerError(NetworkConnection conn, Exception exception) 
    { 
        
    }

    #endregion

    #region Client System Callbacks

    /// <summary>
    /// Called on the client when connected to a server.
    /// <para>The default implementation of this function sets the client as ready and adds a player. Override the function to dictate what happens when the client connects.</para>
    /// </summary>
    public override void OnClientConnect()
    {
        base.OnClientConnect();
    }

    /// <summary>
    /// Called on clients when disconnected from a server.
    /// <para>This is called on the client when it disconnects from the server. Override this function to decide what happens when the client disconnects.</para>
    /// </summary>
    public override void OnClientDisconnect()
    {
        base.OnClientDisconnect();
    }

    /// <summary>
    /// Called on client when transport raises an exception.
    /// </summary>
    /// <param name="exception">Exception thrown from the Transport.</param>
    public override void OnClientError(Exception exception) 
    {
        // With no base call, client transport errors are only logged.
        Debug.Log(exception);
    }

    /// <summary>
    /// Called on clients when a servers tells the client it is no longer ready.
    /// <para>This is commonly used when switching scenes.</para>
    /// </summary>
    public override void OnClientNotReady() 
    {

    }
    #endregion

    #region Start & Stop Callbacks

    // Since there are multiple versions of StartServer, StartClient and StartHost, to reliably customize 
    // their functionality, users would need override all the versions. Instead these callbacks are invoked 
    // from all versions, so users only need to implement this one case.

    /// <summary>
    /// This is invoked when a host is started.
    /// <para>StartHost has multiple signatures, but they all cause this hook to be called.</para>
    /// </summary>
    public override void OnStartHost() 
    {
     
    }

    /// <summary>
    /// This is invoked when a server is started - including when a host is started.
    /// <para>StartServer has multiple signatures, but they all cause this hook to be called.</para>
    /// </summary>
    public override void OnStartServer() 
    { 
        // There is no base call here. The game state is created first so the handlers registered
        // last never see a null gameState, and the database accessor is initialised before any
        // message can be handled.
        CreateGameStateInterface();
        InitializeDatabaseAccessor();
        RegisterHandlers();
    }

    /// <summary>
    /// This is called when a client is started.
    /// </summary>
    public override void OnStartClient()
    {
        
    }

    /// <summary>
    /// This is called when a host is stopped.
    /// </summary>
    public override void OnStopHost()
    {
        
    }

    /// <summary>
    /// This is called when a server is stopped - including when a host is stopped.
    /// </summary>
    public override void OnStopServer()
    {

    }

    /// <summary>
    /// This is called when a client is stopped.
    /// </summary>
    public override void OnStopClient()
    {
        
    }


    private void InitializeDatabaseAccessor()
    {
        GameObject accessor = Resources.Load<GameObject>("DatabaseAccessor");

        database = Instantiate(accessor).GetComponent<DatabaseAccessor>();
        // Unlike the plain Instantiate above, this spawns the accessor to clients, which requires
        // a NetworkIdentity on the prefab.
        NetworkServer.Spawn(database.gameObject);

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
        // Handlers are keyed by message type, matching the structs Messager sends.
        NetworkServer.RegisterHandler<RankingMessage>(OnServerGetRanking);
        NetworkServer.RegisterHandler<ConfidenceMessage>(OnServerGetConfidence);

        Debug.Log("Registered Message Handlers on Server");
    }

    private void OnServerGetRanking(NetworkConnection conn, RankingMessage msg)
    {
        Debug.Log($"Server Received Score from: {conn}\nMessage: {msg.ranking}, {DebugLogUtils.ListToItemizedString(msg.ranking)}");

        // Argument order is round, user, ranking, shownRanking.
        QuestionResponse qR = new QuestionResponse(msg.round, msg.user, msg.ranking, msg.shownRanking);
        AddNewResponseToQuestion(qR);
    }

    private void AddNewResponseToQuestion(QuestionResponse qR)
    {
        gameState.AddResponse(qR);
    }
    
    private void OnServerGetConfidence(NetworkConnection conn, ConfidenceMessage msg)
    {
        Debug.Log($"Server Received Score from: {conn}\nMessage: {msg.confidence}, {DebugLogUtils.ListToItemizedString(msg.confidence)}");

        // Argument order is round, user, confidence, matching the message fields.
        ConfidenceResponse cR = new ConfidenceResponse(msg.round, msg.user, msg.confidence);
        AddNewConfidenceMeasurement(cR);
    }

    private void AddNewConfidenceMeasurement(ConfidenceResponse cR)
    {
        gameState.AddConfidence(cR);
    }


    #endregion
}
