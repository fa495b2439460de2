// A plain stand-in for the Standard Assets' CrossPlatformInput: on-screen controls register virtual
// axes and set them; the scripts read them by name.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis) { axes[axis.name] = axis; }

        /// <summary>An axis nobody set reads 0.</summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out VirtualAxis axis) ? axis.GetValue : 0f; }

        public class VirtualAxis
        {
            float value;
            public string name { get; }
            public VirtualAxis(string name) { this.name = name; }
            public void Update(float value) { this.value = value; }
            public float GetValue { get { return value; } }
        }
    }
}
