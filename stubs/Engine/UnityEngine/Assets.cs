// Stand-in for the Unity engine (UnityEngine): textures keeping their PNG bytes, sprites, materials and the Android device bridge.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] m_Data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Accepts only PNG and decodes nothing: the size comes from the big-endian IHDR fields
            // at bytes 16 to 23. Unity's LoadImage also decodes JPEG, which returns false here.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            tex.m_Data = (byte[])data.Clone();
            return true;
        }

        /// <summary>
        /// Returns the bytes kept by LoadImage, so a texture never loaded gives null, whereas Unity
        /// encodes its pixels.
        /// </summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return (byte[])tex.m_Data?.Clone();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped; Unity's Sprite keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Material()
        {
            name = "Material";
        }

        public Material(Material source)
        {
            name = source.name;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public void Dispose()
        {
        }

        private T Answer<T>(string member, object[] args)
        {
            object result = null;
            switch (m_ClassName + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    result = new AndroidJavaObject("android.app.Activity");
                    break;
                case "android.app.Activity.getContentResolver":
                    result = new AndroidJavaObject("android.content.ContentResolver");
                    break;
                case "android.provider.Settings$Secure.getString" when args.Length == 2 && "android_id".Equals(args[1]):
                    byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                    result = Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
                    break;
                default:
                    Debug.LogWarning("AndroidJavaObject: no answer for " + m_ClassName + "." + member);
                    break;
            }
            return result is T t ? t : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
