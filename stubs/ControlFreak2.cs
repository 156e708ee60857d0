// Stand-in for Control Freak 2's input: a key reads as held while the start holds it.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }
    }
}
