/*
 * Static read-only strings holding tag names; as a component the class has no behaviour of its
 * own.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    public static readonly string Default = "Default";
    public static readonly string Crate = "Crate";
    public static readonly string Ground = "Ground";
    public static readonly string Bullet = "Bullet";
    public static readonly string Wall = "Wall";
    public static readonly string Player = "Player";
}
