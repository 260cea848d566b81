// Stand-in for the Tamarin Firebase wrappers: the scripts import these namespaces and use nothing of them.
namespace Tamarin.FirebaseAuth { }
namespace Tamarin.FirestoreWrapper { }
namespace Tamarin.Firebase { }
