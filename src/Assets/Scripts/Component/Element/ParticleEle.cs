/*
 * Moves one sprite particle through its life, driven from Update once the owning container has
 * filled in the public fields. Time is counted from creation. The sprite stays hidden until
 * ElapseTime passes DelayTime; after that, velocity, position, rotation and scale are integrated
 * each frame. Once ElapseTime passes Lifetime, the object destroys itself. Because the delay
 * counts toward the lifetime, a particle whose DelayTime is at least its Lifetime is never shown.
 */
using UnityEngine;
using DG.Tweening;
using System;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Particle Element
    /// </summary>
    public class ParticleEle : MonoBehaviour
    {
        public float DelayTime;

        public float Lifetime;
        public float ElapseTime;
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 Acceleration;
        /// <summary>
        /// Downward pull in units per second squared, applied only when IsGEnable is set.
        /// </summary>
        public float G = 960f;
        public bool IsGEnable;
        public float Rotation;
        public float RotationSpeed;
        public float Scale;
        public float ScaleSpeed;
        public float Opacity;
        public UI2DSprite curSprite;
        public Sprite Sprite;
        public int Depth = 60;

        public bool Active;

        protected void Start()
        {
        }

        public void Initialize(Sprite sprite, Vector3 pos)
        {
            Sprite = sprite;
            curSprite = gameObject.AddUISprite("UISprite", Sprite, Depth, pos);
            curSprite.gameObject.SetActive(false);
        }

        protected void Update()
        {
            if (ElapseTime > Lifetime)
            {
                Active = false;
                gameObject.SetActive(false);
                GameObject.Destroy(gameObject);
                return;
            }

            if (ElapseTime > DelayTime)
            {
                if (curSprite.gameObject.activeSelf == false)
                {
                    curSprite.gameObject.SetActive(true);
                }

                Velocity += Acceleration * Time.deltaTime;

                if (IsGEnable == true)
                {
                    // Rebuilding through Vector2 also sets the z velocity to zero.
                    Velocity = new Vector2(Velocity.x, Velocity.y - G * Time.deltaTime);
                }

                Position += Velocity * Time.deltaTime;

                Rotation += RotationSpeed * Time.deltaTime;
                Scale += ScaleSpeed * Time.deltaTime;

                transform.localPosition = Position;
                // Rotation and RotationSpeed are in radians; the angle is converted to degrees for
                // the Euler z axis.
                transform.localEulerAngles = new Vector3(
                    0f,
                    0f,
                    Rotation * Convert.ToSingle(180 / Math.PI));
                transform.localScale = new Vector3(Scale, Scale, 1f);
            }
            else
            {
                if (curSprite.gameObject.activeSelf == true)
                {
                    curSprite.gameObject.SetActive(false);
                }
            }
            ElapseTime += Time.deltaTime;
        }
    }
}
