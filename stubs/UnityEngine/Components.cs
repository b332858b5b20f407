// Stand-in for the Unity engine (not the real one): the components that the scripts in src/ use.
// Nothing is rendered, simulated beyond moving by velocity, or played aloud.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The player loop moves its transform by this velocity every fixed step.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float spotAngle = 30;
    }

    /// <summary>A perspective camera at its transform.</summary>
    public class Camera : Behaviour
    {
        const float fieldOfView = 60;
        public float farClipPlane = 1000;

        /// <summary>Maps a screen pixel, from the bottom left, at a distance z to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((2 * position.x / Screen.width - 1) * halfWidth, (2 * position.y / Screen.height - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps the clips that it plays, for the stage's display to report.</summary>
    public class AudioSource : Behaviour
    {
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    /// <summary>Keeps the colliders that it is attached to.</summary>
    public class InteractiveCloth : Component
    {
        public List<Collider> attached { get; } = new List<Collider>();

        public void AttachToCollider(Collider collider)
        {
            attached.Add(collider);
        }
    }
}
