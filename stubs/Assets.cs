/*
 * Stand-in for the Unity engine's assets and the components that show or play them: resources
 * read from the Resources folder beside the program, sprites, renderers, camera, canvas, animator
 * and audio. Nothing is drawn or heard; an animator state lasts a short clip time, and a played
 * sound writes its clip's name to the console.
 */
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/path with the first extension that exists, or returns null.
        /// </summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var name = Path.GetFileName(path);
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            }
            if (File.Exists(file + ".png"))
            {
                // The PNG header holds width and height as big-endian integers at bytes 16 and 20.
                var bytes = File.ReadAllBytes(file + ".png");
                return new Texture2D { name = name, width = bigEndian(bytes, 16), height = bigEndian(bytes, 20) };
            }
            if (File.Exists(file + ".controller"))
            {
                return new RuntimeAnimatorController { name = name };
            }
            return null;
        }

        private static int bigEndian(byte[] bytes, int offset)
        {
            return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
        }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;

        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// How long a triggered state plays before the animator returns to "Idle".
        /// </summary>
        public static float clipTime = 0.25f;

        public RuntimeAnimatorController runtimeAnimatorController;
        private string state = "Idle";
        private float remaining;

        public void SetTrigger(string name)
        {
            state = name;
            remaining = clipTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = state };
        }

        internal void advance(float deltaTime)
        {
            remaining -= deltaTime;
            if (remaining <= 0)
            {
                state = "Idle";
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute)
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }
}
