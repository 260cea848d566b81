/*
 * Starts a host with Program.StartHost and checks the server side. Rankings and confidences sent
 * through a Messager must land in the host's game state with their round and user. Starting the
 * host must spawn the game state and database objects and add the player, and NetworkAccessor must
 * keep a list of connected users that StopHost empties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Firebase.Firestore;
using Mirror;
using UnityEngine;
using Xunit;

// The engine's scene and Mirror's server are static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ServerTests
{
  /// <summary>
  /// xUnit makes a new instance for each test, so the shared scene is cleared before every test.
  /// </summary>
  public ServerTests()
  {
    GameObject.scene.Clear();
  }

  [Fact]
  public void RankingSentByMessagerIsHeldByTheGameState()
  {
    NewNetworkManager manager = Program.StartHost<NewNetworkManager>();
    User user = new User();
    new GameObject("Messager").AddComponent<Messager>().SendRanking(new List<string> { "C", "A", "B" }, new List<string> { "A", "B", "C" }, user, 2);

    QuestionResponse response = Assert.Single(manager.gameState.responses);
    Assert.Equal(2, response.round);
    // Assert.Same requires the very User object that was passed in, not an equal one.
    Assert.Same(user, response.user);
    Assert.Equal(new[] { "C", "A", "B" }, response.ranking);
    Assert.Equal(new[] { "A", "B", "C" }, response.shownRanking);
  }

  [Fact]
  public void ConfidenceSentByMessagerIsHeldByTheGameState()
  {
    NewNetworkManager manager = Program.StartHost<NewNetworkManager>();
    User user = new User();
    new GameObject("Messager").AddComponent<Messager>().SendConfidence(new List<float> { 0.9f, 0.2f }, user, 3);

    ConfidenceResponse response = Assert.Single(manager.gameState.confidences);
    Assert.Equal(3, response.round);
    Assert.Same(user, response.user);
    Assert.Equal(new[] { 0.9f, 0.2f }, response.confidence);
  }

  [Fact]
  public void HostStartSpawnsTheServerObjectsAddsThePlayerAndLogsAHeartbeat()
  {
    NewNetworkManager manager = Program.StartHost<NewNetworkManager>();

    // A nonzero netId shows that Mirror has spawned the object.
    Assert.NotEqual(0u, manager.gameState.gameObject.GetComponent<NetworkIdentity>().netId);
    Assert.NotEqual(0u, manager.database.gameObject.GetComponent<NetworkIdentity>().netId);
    Assert.Same(FirebaseFirestore.DefaultInstance, manager.database.db);
    // The host's own client connection has id 0, and its player object carries that id in its
    // name.
    Assert.Equal("Player [connId=0]", NetworkClient.connection.identity.name);

    // Console output is captured over 100 frames and restored before asserting, so the heartbeat
    // line must appear within those frames.
    TextWriter console = Console.Out;
    StringWriter log = new StringWriter();
    Console.SetOut(log);
    for (int i = 0; i < 100; i++) Engine.Frame();
    Console.SetOut(console);
    Assert.Contains("NewNetworkManager is working", log.ToString());
  }

  [Fact]
  public void NetworkAccessorTakesRankingsAndKeepsTheConnectedUsers()
  {
    NetworkAccessor accessor = Program.StartHost<NetworkAccessor>();
    new GameObject("Messager").AddComponent<Messager>().SendRanking(new List<string> { "B", "A" }, new List<string> { "A", "B" }, new User(), 1);

    Assert.Equal(new[] { "B", "A" }, Assert.Single(accessor.gameState.responses).ranking);
    // The entry is the player's NetworkIdentity as text, with the instantiated clone's name left
    // unchanged.
    Assert.Equal(new[] { "Player(Clone) (Mirror.NetworkIdentity)" }, accessor.connectedUsers);
    accessor.StopHost();
    Assert.Empty(accessor.connectedUsers);
  }
}
