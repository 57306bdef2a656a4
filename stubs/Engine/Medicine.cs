// Stand-in for Medicine, the singleton injection library; this is not Medicine's code. In Unity its
// weaver fills [Inject.Single] members and registers [Register.Single] classes. With no weaver here,
// GetInstance gives the registered instance, else the active one in the scene.
using System;
using UnityEngine;

namespace Medicine
{
    public static class Register
    {
        [AttributeUsage(AttributeTargets.Class)]
        public sealed class SingleAttribute : Attribute { }
    }

    public static class Inject
    {
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
        public sealed class SingleAttribute : Attribute { }
    }

    public static class RuntimeHelpers
    {
        public static class Singleton<T> where T : UnityEngine.Object
        {
            static T instance;

            public static void RegisterInstance(T obj)
            {
                instance = obj;
            }

            public static void UnregisterInstance(T obj)
            {
                if (instance == obj) instance = null;
            }

            public static T GetInstance()
            {
                return instance ?? UnityEngine.Object.FindObjectOfType<T>();
            }
        }
    }
}
