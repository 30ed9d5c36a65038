// Stand-in for Unity's audio, particles, sprites, materials and shaders, and for the Android
// activity with its ad SDK. Nothing is heard or drawn: a clip that starts prints `audio: NAME`, a
// call to the activity prints `activity: NAME` and answers nothing.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1;

        public void Play()
        {
            if (clip != null)
            {
                Console.WriteLine("audio: " + clip.name);
            }
        }

        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("audio: " + oneShot.name);

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    // No simulation: the particles are the ones last set.
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 velocity { get; set; }
        }

        private Particle[] particles = new Particle[0];

        public int particleCount => particles.Length;

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, count);
            return count;
        }

        public void SetParticles(Particle[] buffer) => particles = (Particle[])buffer.Clone();
    }

    public class Sprite : Object
    {
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        internal Vector2 size { get; }
    }

    public class Shader : Object
    {
        // Finds the shader that an embedded .shader file of a loaded assembly declares by this name.
        public static Shader Find(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".shader")))
                {
                    using var reader = new StreamReader(assembly.GetManifestResourceStream(resource));
                    if (Regex.Match(reader.ReadToEnd(), "Shader\\s+\"([^\"]+)\"").Groups[1].Value == name)
                    {
                        return new Shader { name = name };
                    }
                }
            }
            return null;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) => name = shader?.name ?? throw new ArgumentNullException(nameof(shader));

        public void SetFloat(string propertyName, float value)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private static readonly AndroidJavaObject activity = new AndroidJavaObject();

        public T GetStatic<T>(string fieldName) => (T)(object)activity;

        public void Call(string methodName, params object[] args) => Console.WriteLine("activity: " + methodName);

        public void Dispose()
        {
        }
    }

    // UnityPlayer's currentActivity is the one activity above.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
