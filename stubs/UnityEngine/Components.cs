// Stand-in for the game engine's audio, animation, rendering and physics components, which can't be
// had here. They hold what the game sets; the engine's physics and renderer are not rebuilt, so
// raycasts find nothing and contacts come from the host.
using System;

namespace UnityEngine
{
    // A blank placeholder: there is no sound here, only the clip's name.
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1.0f;
        public string state = "";

        public void Play(string stateName) { state = stateName; }

        public void StopPlayback() { }
    }

    public class LineRenderer : Behaviour
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
    }

    public class Rigidbody2D : Component
    {
        // The engine's fixed physics step, over which one AddForce acts.
        private const float kFixedDeltaTime = 0.02f;

        public float mass = 1.0f;
        public float gravityScale = 1.0f;
        public float drag;
        public bool freezeRotation;
        public Vector2 velocity = Vector2.zero;
        public float angularVelocity;

        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * (kFixedDeltaTime / mass);
        }
    }

    public class Collider : Component { }

    public class Collider2D : Component { }

    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class ParticleSystem : Component
    {
        public float duration = 5.0f;

        public MainModule main { get { return new MainModule(this); } }

        // Nothing is emitted here, so there is nothing to clear.
        public void Clear() { }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get { return _system.duration; } }
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The screen point itself becomes the ray's origin, unlike Unity, which projects it
            // through the camera.
            return new Ray(position, Vector3.forward);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // Never a hit, unlike Unity, which tests the scene's colliders.
            hit = default(RaycastHit);
            return false;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Never a hit, unlike Unity, which tests the scene's colliders.
            return default(RaycastHit2D);
        }
    }
}
