/*
 * Empty component; Start and Update do nothing.
 */
using UnityEngine;

public class GroupCursorControllerInterface : MonoBehaviour
{
  void Start()
  {
    
  }

  void Update()
  {
    
  }
}
