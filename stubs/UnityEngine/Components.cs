// Stand-in for the engine's built-in components the scripts touch: physics bodies and colliders
// (not simulated: the host delivers trigger messages), audio, particles, cameras, sprites and
// animation curves. They hold and compute their values; nothing is rendered or played.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool freezeRotation;
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
        public float brakeTorque;
        public float mass = 20f;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only raises the flag, and it stays true until Stop is called; the engine clears
        /// isPlaying on its own once a clip that does not loop has finished.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float startSpeed = 5f;
        public float startSize = 1f;
    }

    public class Camera : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>Hermite curve through its keys, clamped before the first and after the last.</summary>
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// The array is stored as given, so changing one of its elements changes the curve; in the
        /// engine, keys returns a copy, and a change takes effect only when the array is assigned
        /// back.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            Keyframe[] sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }
            for (int i = 1; i < sorted.Length; i++)
            {
                Keyframe a = sorted[i - 1];
                Keyframe b = sorted[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    float s = (time - a.time) / span;
                    float s2 = s * s;
                    float s3 = s2 * s;
                    return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * span * a.outTangent
                           + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * span * b.inTangent;
                }
            }
            return sorted[sorted.Length - 1].value;
        }
    }
}
