/*
 * Instance holds whichever instance ran Awake most recently; overriders should call base.Awake.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;

    public virtual void Awake()
    {
        Instance = this as T;
    }
}
