/*
 * Client-side sender: packs a submitted ranking, with the ranking that was shown, or a list of
 * confidence values, together with the user and round number, into Mirror network messages and
 * sends them to the server through NetworkClient. The two nested structs are the message types
 * whose handlers the server registers.
 */
using System.Collections.Generic;
using Auth = Tamarin.FirebaseAuth;

using UnityEngine;
using Mirror;
using static Enums;

public class Messager : MonoBehaviour
{
  private GameStateInterface gameState;
  public void SendRanking(List<string> rankedList, List<string> shownList, User user, int round)
  {
    RankingMessage msg = new RankingMessage{ranking = rankedList, shownRanking = shownList, user = user, round = round};
    NetworkClient.Send(msg);
    Debug.Log($"Message sent: {msg}");
  }

  public void SendConfidence(List<float> _confidence, User user, int round)
  {
    ConfidenceMessage msg = new ConfidenceMessage{confidence = _confidence, user = user, round = round};
    NetworkClient.Send(msg);
    Debug.Log($"Message sent: {msg}");
  }

  public struct RankingMessage : NetworkMessage
  {
    public List<string> ranking;
    public List<string> shownRanking;
    public User user;
    public int round;
  }

  public struct ConfidenceMessage : NetworkMessage
  {
    public List<float> confidence;
    public User user;
    public int round;
  }
}
