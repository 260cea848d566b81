/*
 * Holds Firestore's default instance in db once Init is called.
 */
using Mirror;
using Firebase.Firestore;

public class DatabaseAccessor : NetworkBehaviour
{
  public FirebaseFirestore db;

  public void Init()
  {
    db = FirebaseFirestore.DefaultInstance;
  }
}
