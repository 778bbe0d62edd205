// Stands in for the Odin inspector and serializer (Sirenix.OdinInspector): the serialized base
// classes, whose public dictionaries and other fields the engine's own serializer skips (the
// stand-in's Instantiate copies them), and the attributes that the scripts carry.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour { }
    public class SerializedScriptableObject : ScriptableObject { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class IncludeMyAttributesAttribute : Attribute { }
}
