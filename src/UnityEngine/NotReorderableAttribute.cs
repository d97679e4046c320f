/*
 * Marker attribute for fields that carries no data. It only has an effect where editor code checks
 * for it.
 */
using System;
using UnityEngine;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class NotReorderableAttribute : PropertyAttribute
    {
        public NotReorderableAttribute() {}
    }
}
