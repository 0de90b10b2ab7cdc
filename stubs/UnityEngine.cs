// Stand-in for the Unity engine: only what the scripts and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class SpaceAttribute : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => this * (1 / magnitude);
        public static Vector3 ProjectOnPlane(Vector3 v, Vector3 normal) => v - normal * Dot(v, normal);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Angle(Vector3 from, Vector3 to) => (float)(Math.Acos(Math.Clamp(Dot(from, to) / (from.magnitude * to.magnitude), -1, 1)) * 180 / Math.PI);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s per frame, where Unity measures each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { LeftShift, LeftControl }

    public static class Input
    {
        public static Dictionary<string, float> axes = new();
        public static string[] held = { }, pressed = { };
        /// <summary>
        /// Returns the set value unsmoothed, or 0 for an unset name; Unity smooths keyboard axes
        /// and throws for an axis not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
    }

    public class Object
    {
        public string name;
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        public static List<GameObject> scene = new();
        public string tag;
        public Transform transform;
        private List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => scene.Find(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
        /// <summary>
        /// Calls the method on this component only and throws if it is missing; Unity calls it on
        /// every MonoBehaviour of the object and logs an error.
        /// </summary>
        public void SendMessage(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
    }

    public class MonoBehaviour : Component
    {
        private List<IEnumerator> routines = new();

        /// <summary>
        /// Later steps run only when RunCoroutines is called, one per call, ignoring what is
        /// yielded; Unity resumes them each frame and honours yield instructions.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if(routine.MoveNext())
            {
                routines.Add(routine);
            }
        }

        public void RunCoroutines() => routines.RemoveAll(routine => !routine.MoveNext());
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field, so setting it keeps localPosition and moves the object; Unity's parent
        /// setter keeps the world position instead.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition, localEulerAngles;
        public Vector3 position => parent == null ? localPosition : parent.position + parent.Turn(localPosition);
        /// <summary>
        /// Adds the angles per axis, where Unity composes rotations.
        /// </summary>
        public Vector3 eulerAngles => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
        public Vector3 forward => Turn(new Vector3(0, 0, 1));
        public Vector3 right => Turn(new Vector3(1, 0, 0));
        public Vector3 up => Turn(Vector3.up);
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
        public Transform Find(string name) => GameObject.scene.Find(o => o.transform.parent == this && o.name == name)?.transform;

        private Vector3 Turn(Vector3 v)
        {
            double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
            float y = (float)(v.y * Math.Cos(pitch) - v.z * Math.Sin(pitch));
            double z = v.y * Math.Sin(pitch) + v.z * Math.Cos(pitch);
            return new Vector3((float)(v.x * Math.Cos(yaw) + z * Math.Sin(yaw)), y, (float)(z * Math.Cos(yaw) - v.x * Math.Sin(yaw)));
        }
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.scene.Find(o => o.tag == "MainCamera")?.GetComponent<Camera>();
    }

    public class Collider : Component
    {
        public float Distance(Vector3 point) => Vector3.Dot(point - transform.position, transform.up);
        public static IEnumerable<Collider> all => GameObject.scene.Select(o => o.GetComponent<Collider>()).Where(c => c != null);
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 normal;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            foreach (Collider c in Collider.all)
            {
                float facing = Vector3.Dot(direction, c.transform.up);
                float distance = c.Distance(origin) / -facing;
                if(facing < 0 && distance >= -0.01f && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo = new RaycastHit { transform = c.transform, normal = c.transform.up };
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class CharacterController : Component
    {
        public float height = 2f, slopeLimit = 45f;
        public Vector3 center = new Vector3(0, 1f, 0);
        public bool isGrounded;

        /// <summary>
        /// Treats the body as a point and colliders as endless planes, ignoring height, center and
        /// slopeLimit, unlike Unity's capsule.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 target = transform.position + motion;
            isGrounded = false;
            foreach (Collider c in Collider.all)
            {
                float depth = c.Distance(target);
                if(depth < 0 && c.Distance(transform.position) > -0.01f)
                {
                    target -= c.transform.up * depth;
                    isGrounded |= c.transform.up.y > 0;
                }
            }
            transform.localPosition = target;
        }
    }
}
