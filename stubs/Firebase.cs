// Stand-in for Firebase's Cloud Firestore SDK: only the default instance that DatabaseAccessor takes; it holds no data.
namespace Firebase.Firestore
{
  public class FirebaseFirestore
  {
    public static FirebaseFirestore DefaultInstance { get; } = new FirebaseFirestore();
  }
}
