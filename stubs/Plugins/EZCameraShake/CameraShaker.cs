// Stand-in for the EZ Camera Shake plug-in: a behaviour on the camera that offsets it from its
// rest position by each running shake, whose strength rises over its fade-in and falls over its
// fade-out.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;

        readonly float magnitude, fadeInDuration, fadeOutDuration;
        float age;

        public CameraShakeInstance(float magnitude, float fadeInTime, float fadeOutTime)
        {
            this.magnitude = magnitude;
            fadeInDuration = fadeInTime;
            fadeOutDuration = fadeOutTime;
        }

        public CameraShakeState CurrentState =>
            age < fadeInDuration ? CameraShakeState.FadingIn
            : age < fadeInDuration + fadeOutDuration ? CameraShakeState.FadingOut
            : CameraShakeState.Inactive;

        internal float Strength
        {
            get
            {
                switch (CurrentState)
                {
                    case CameraShakeState.FadingIn: return magnitude * age / fadeInDuration;
                    case CameraShakeState.FadingOut: return magnitude * (1 - (age - fadeInDuration) / fadeOutDuration);
                    default: return 0;
                }
            }
        }

        internal void Advance(float dt) => age += dt;
    }

    public class CameraShaker : MonoBehaviour
    {
        /// <summary>
        /// Holds only the last shaker to wake. The plug-in also keeps shakers by name for
        /// GetInstance, which has no counterpart here.
        /// </summary>
        public static CameraShaker Instance;

        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

        Vector3 _restPosition;
        readonly List<CameraShakeInstance> _shakes = new List<CameraShakeInstance>();

        void Awake()
        {
            Instance = this;
            _restPosition = transform.localPosition;
        }

        /// <summary>Roughness is the noise's speed; here the direction is new every frame.</summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            var shake = new CameraShakeInstance(magnitude, fadeInTime, fadeOutTime)
            {
                PositionInfluence = DefaultPosInfluence,
                RotationInfluence = DefaultRotInfluence
            };
            _shakes.Add(shake);
            return shake;
        }

        void Update()
        {
            Vector3 position = Vector3.zero, rotation = Vector3.zero;
            foreach (var shake in _shakes)
            {
                shake.Advance(Time.deltaTime);
                var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * shake.Strength;
                position += Vector3.Scale(dir, shake.PositionInfluence);
                rotation += Vector3.Scale(dir, shake.RotationInfluence);
            }
            _shakes.RemoveAll(s => s.CurrentState == CameraShakeState.Inactive);
            transform.localPosition = _restPosition + position;
            transform.localRotation = Quaternion.Euler(rotation);
        }
    }
}
