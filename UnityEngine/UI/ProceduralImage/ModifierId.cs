/*
 * Attribute that gives a modifier class a display name, stored once and read through Name.
 */
using System;

namespace UnityEngine.UI.ProceduralImage
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModifierID : Attribute
    {
        private string name;

        public ModifierID(string name)
        {
            this.name = name;
        }

        public string Name => name;
    }
}
