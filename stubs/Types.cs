// Stand-in for the rest of the Unity engine that the game names: the math types, audio, physics
// parts, UI, navigation and two namespaces' placeholders. They keep what the game sets and do the
// plain math; nothing is simulated, drawn or played.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Turns about z, then x, then y, as the engine does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        }

        static Quaternion Axis(float x, float y, float z, float degrees)
        {
            double half = degrees * System.Math.PI / 360;
            float sin = (float)System.Math.Sin(half);
            return new Quaternion(x * sin, y * sin, z * sin, (float)System.Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            var q = new Quaternion(Mathf.Lerp(a.x, sign * b.x, t), Mathf.Lerp(a.y, sign * b.y, t), Mathf.Lerp(a.z, sign * b.z, t), Mathf.Lerp(a.w, sign * b.w, t));
            float length = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###}, {w:0.###})";
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)System.Math.Floor(f);

        public static int FloorToInt(float f) => (int)System.Math.Floor(f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        internal static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>
    /// Plays nothing, but prints each sound it is asked to start, so a run shows what is heard.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            System.Console.WriteLine("sound " + clip?.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            System.Console.WriteLine("sound " + clip?.name);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public string state;

        /// <summary>
        /// Only records the state name; Unity's Animator plays and blends the named animation
        /// state.
        /// </summary>
        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class Collider : Component { }

    public class CapsuleCollider : Collider { }

    public struct WheelHit
    {
        public Collider collider;
    }

    /// <summary>
    /// Touches the ground that the host sets, none at first.
    /// </summary>
    public class WheelCollider : Collider
    {
        public Collider ground;

        /// <summary>
        /// Reports the Collider the host stored in ground, and the wheel counts as touching
        /// whenever that is not null; Unity's WheelCollider takes its contact from the physics
        /// simulation instead.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { collider = ground };
            return ground != null;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : System.Attribute
    {
        public RequireComponent(System.Type type) { }
    }

    public class HideInInspector : System.Attribute { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        float fill = 1;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    /// <summary>
    /// onClick is the handler the scene wires to the button.
    /// </summary>
    public class Button : Behaviour
    {
        public System.Action onClick;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;

        /// <summary>
        /// Stores the target and always returns true; Unity's NavMeshAgent plans a path over the
        /// NavMesh and can return false when the request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// An empty internal class here; Unity's SceneManager is public and has the scene-loading
    /// methods.
    /// </summary>
    class SceneManager { }
}

namespace UnityEngine.Advertisements
{
    class Advertisement { }
}
