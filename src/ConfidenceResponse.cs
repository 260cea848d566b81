/*
 * One user's list of confidence values for a round; the constructor stores the list as given.
 */
using System.Collections.Generic;

public class ConfidenceResponse
{
  public int round;
  public User user;
  public List<float> confidence;

  public ConfidenceResponse(int _round, User _user, List<float> _confidence)
  {
    round = _round;
    user = _user;
    confidence = _confidence;
  }
}
