using UnityEngine;

// A slot of a list.
public class ListElement : MonoBehaviour
{
}
