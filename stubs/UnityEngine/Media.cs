// Stands in for Unity's renderers, materials, animator and audio. Nothing is drawn; a sound that plays is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Component
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float end = -1;

        /// <summary>Plays for the clip's length of game time.</summary>
        public bool isPlaying => Time.time < end;

        public void Play()
        {
            if (clip == null) return;
            Console.WriteLine("sound: " + clip.name);
            end = Time.time + clip.length;
        }
    }
}
