/*
 * Holds only a public scene name and defines no behaviour.
 */
using UnityEngine;
using Prime31;

public class InvisibleDoor : MonoBehaviour
{
    public string scene;
}
