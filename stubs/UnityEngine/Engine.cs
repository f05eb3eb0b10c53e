// Stand-in for the Unity engine: time, screen, input, resources, sound, bodies and animations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width => 3840;
        public static int height => 2160;
    }

    public enum KeyCode { LeftArrow, RightArrow }

    public static class Input
    {
        /// <summary>The keys the host holds down.</summary>
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public static class Resources
    {
        /// <summary>From Resources/ beside the running program; null where no such file exists.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset))
                return File.Exists(file + ".json") ? new TextAsset { text = File.ReadAllText(file + ".json") } as T : null;
            string dir = Path.GetDirectoryName(file);
            bool found = Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Length > 0;
            return found ? new T { name = Path.GetFileName(file) } : null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    /// <summary>Plays to the console: the clip's name stands for the sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float level = 1f;
        public float volume { get => level; set => level = Mathf.Clamp01(value); }
        public bool isPlaying;

        public void Play() { isPlaying = true; Console.WriteLine("sound: " + clip?.name); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Console.WriteLine("sound: " + clip?.name); }
    }

    /// <summary>Each frame the loop moves the object by velocity x deltaTime; no gravity, no spin.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public void AddTorque(float torque) { }
    }

    /// <summary>An animation clip with an event at its end: length seconds after its object becomes
    /// active, it sends its event method to the object, once.</summary>
    public class Animator : Behaviour
    {
        public float length;
        public string eventName;
        float time;

        internal void Tick(float deltaTime)
        {
            if (time < length && (time += deltaTime) >= length) gameObject.SendMessage(eventName);
        }
    }
}
