/*
 * Fills marked fields of a MonoBehaviour when Inject is called on it. Fields marked GetComponent
 * receive the component of the field's type from the same GameObject. Fields marked FindObject
 * receive the first object of that type found anywhere in the loaded scenes. Nothing here calls
 * Inject automatically.
 */
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PartaGames.Injection
{
    [AttributeUsage(AttributeTargets.Field)]
    public class GetComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class FindObjectAttribute : Attribute
    {
    }

    public static class ExtendedMonoBehaviour
    {
        public static void Inject(this MonoBehaviour behaviour)
        {
            // DeclaredOnly, combined with walking each base type in turn, reaches private fields
            // of base classes and visits each field exactly once.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            // The walk stops at MonoBehaviour, so fields of Unity's own base classes are never
            // touched.
            for (var type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    // A field carrying both attributes is filled only by GetComponent.
                    if (field.IsDefined(typeof(GetComponentAttribute), false))
                    {
                        field.SetValue(behaviour, behaviour.GetComponent(field.FieldType));
                    }
                    else if (field.IsDefined(typeof(FindObjectAttribute), false))
                    {
                        field.SetValue(behaviour, Object.FindObjectOfType(field.FieldType));
                    }
                }
            }
        }
    }
}
