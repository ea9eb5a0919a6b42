// Stand-in for the Unity engine (UnityEngine): a plain replacement with only the members that the
// mod and the other stand-ins use, so the mod's code runs outside the engine. Game objects hold
// their components; the camera and physics trace rays against plain spheres; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public static implicit operator bool(Object obj) => obj is not null;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float sqrMagnitude => Dot(this, this);
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => this * (1f / magnitude);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>The documented formulas of Unity's Mathf; the save-data key depends on Repeat and
    /// FloorToInt.</summary>
    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static float Repeat(float t, float length) => Math.Clamp(t - MathF.Floor(t / length) * length, 0f, length);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    }

    public static class Time
    {
        /// <summary>Frames so far; the host advances it.</summary>
        public static int frameCount;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Application
    {
        /// <summary>Stands for opening the browser: prints the address.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public class Camera : Behaviour
    {
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        /// <summary>A ray from the camera's position through the viewport point (0..1 on each
        /// axis); the camera looks along +z with a fixed vertical field of view of 60 degrees.</summary>
        public Ray ViewportPointToRay(Vector3 pos)
        {
            float halfHeight = MathF.Tan(MathF.PI / 6f);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            return new Ray(transform.position, new Vector3((pos.x * 2f - 1f) * halfWidth, (pos.y * 2f - 1f) * halfHeight, 1f));
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>A sphere of the given radius at its transform's position.</summary>
    public class Collider : Component
    {
        /// <summary>Every live collider; the physics stand-in tests rays against these.</summary>
        public static readonly List<Collider> all = new List<Collider>();
        public float radius = 0.5f;

        public Collider()
        {
            all.Add(this);
        }
    }

    public static class Physics
    {
        /// <summary>Fills at most results.Length hits within maxDistance, in no particular order,
        /// and returns their count.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance)
        {
            int count = 0;
            foreach (Collider collider in Collider.all)
            {
                if (count == results.Length) break;
                Vector3 toCentre = collider.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float halfChordSq = collider.radius * collider.radius - (toCentre.sqrMagnitude - along * along);
                if (halfChordSq < 0f) continue;
                float halfChord = MathF.Sqrt(halfChordSq);
                // The ray's entry point, or its exit point when it starts inside the sphere.
                float distance = along - halfChord >= 0f ? along - halfChord : along + halfChord;
                if (distance < 0f || distance > maxDistance) continue;
                results[count++] = new RaycastHit { collider = collider, distance = distance };
            }
            return count;
        }
    }
}
