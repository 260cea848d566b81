/*
 * A networked behaviour that collects ranking and confidence responses in two public lists,
 * appended in call order with duplicates kept.
 */
using System.Collections.Generic;
using Mirror;

public class GameStateInterface : NetworkBehaviour
{
  public List<QuestionResponse> responses = new List<QuestionResponse>();
  public List<ConfidenceResponse> confidences = new List<ConfidenceResponse>();

  public void AddResponse(QuestionResponse response)
  {
    responses.Add(response);
  }

  public void AddConfidence(ConfidenceResponse confidence)
  {
    confidences.Add(confidence);
  }
}
