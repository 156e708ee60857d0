// Stand-in for the phone's activity and its ad network, behind Unity's Java bridge: each call
// is printed on a line and recorded. It shows no ad and never grants a reward by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static List<string> calls = new List<string>();
        string name;

        public AndroidJavaObject(string name)
        {
            this.name = name;
        }

        public void Call(string methodName)
        {
            Console.WriteLine("phone: " + name + "." + methodName);
            calls.Add(methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }
    }
}
