using UnityEngine;

// A scale from rank 0 at its top end to rank 1 at its bottom end.
public class ScaledRankingController : MonoBehaviour
{
  public int numItems;
  public Transform topEnd;
  public Transform bottomEnd;

  public float GetScaledRank(Vector3 worldPoint)
  {
    return (worldPoint.y - topEnd.position.y) / (bottomEnd.position.y - topEnd.position.y);
  }

  public Vector3 GetLocationFromRank(float rank)
  {
    return topEnd.position + rank * (bottomEnd.position - topEnd.position);
  }
}
