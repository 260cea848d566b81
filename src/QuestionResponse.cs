/*
 * One user's answer for a round: their ranking and the order the items were shown in.
 */
using System.Collections.Generic;

public class QuestionResponse
{
  public int round;
  public User user;
  public List<string> ranking;
  public List<string> shownRanking;

  public QuestionResponse(int _round, User _user, List<string> _ranking, List<string> _shownRanking)
  {
    round = _round;
    user = _user;
    ranking = _ranking;
    shownRanking = _shownRanking;
  }
}
