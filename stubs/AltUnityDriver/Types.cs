// Stand-in for the driver library's data types (Altom.AltUnityDriver), shaped by what src/ reads.
using UnityEngine;

namespace Altom.AltUnityDriver
{
    public enum By { NAME, TAG, LAYER, COMPONENT, ID, PATH, TEXT }

    public enum AltUnityType { header, primitive, Object, array }

    /// <summary>
    /// The same member names as the engine's KeyCode, so that one parses into the other by name.
    /// </summary>
    public enum AltUnityKeyCode
    {
        /// <summary>
        /// Only a subset of keys is listed, while the driver library's enum carries every member of
        /// the engine's KeyCode.
        /// </summary>
        None, Backspace, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0, Mouse1, Mouse2
    }

    public class AltUnityObject
    {
        public string name;
        public int id;
        public float x;
        public float y;
        public float z;
        public float worldX;
        public float worldY;
        public float worldZ;
        public int transformId;
        public bool enabled;
    }

    public class AltUnityObjectLight
    {
        public string name { get; set; }
        public int id { get; set; }
        public int transformId { get; set; }
        public int transformParentId { get; set; }
        public bool enabled { get; set; }
    }

    public class AltUnityComponent
    {
        public string componentName;
        public string assemblyName;

        public AltUnityComponent() { }

        public AltUnityComponent(string componentName, string assemblyName)
        {
            this.componentName = componentName;
            this.assemblyName = assemblyName;
        }
    }

    public class AltUnityProperty
    {
        public string name;
        public string value;
        public AltUnityType type;
    }

    public struct AltUnityVector2
    {
        public float x;
        public float y;

        public AltUnityVector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct AltUnityVector3
    {
        public float x;
        public float y;
        public float z;
    }

    public struct AltUnityColor
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public AltUnityColor(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public class AltUnityTextureInformation
    {
        public byte[] imageData;
        /// <summary>
        /// The game's screen size.
        /// </summary>
        public AltUnityVector2 scaleDifference;
        public AltUnityVector3 textureSize;
        public TextureFormat textureFormat;
    }
}
