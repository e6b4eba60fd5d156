/*
 * Spins a two-layer swirl sprite with a looping sound and, once IsScale is set, shrinks it and
 * hides it. PlayEffect shows and resets it, and Update rotates it every frame until IsComplete.
 * IsPlay stays true after completion, so PlayEffect does nothing until Intial clears it.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class TonadoEle : MonoBehaviour
    {
        public bool IsComplete;
        public bool IsPlay;
        public bool IsScale;

        public GameObject TonadoGo;
        public UI2DSprite TonadoUISprite;
        public UI2DSprite TonadoFrontUISprite;
        public AudioSource Sound;

        private float deltaTime;

        protected void Start()
        {
        }

        public void Initialize(int depth, Vector3 curPosition)
        {
            TonadoUISprite = this.gameObject.AddUISprite("TonadoUISprite", Res.SpriteGet("GameScreen", "hd_scroll"), 40, new Vector2(0, 0));
            TonadoFrontUISprite = this.gameObject.AddUISprite("TonadoFrontUISprite", Res.SpriteGet("GameScreen", "hd_scale"), 40, new Vector2(0, 0));
            TonadoFrontUISprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            // Looping AudioSource on a child object that does not start by itself. PlayEffect
            // starts it, and Update stops it when the shrink ends.
            Sound = this.gameObject.AddGo("Sound", string.Empty).AddComponent<AudioSource>();
            Sound.clip = Res.AudioClips["tonado"];
            Sound.loop = true;
            Sound.playOnAwake = false;
            this.gameObject.SetActive(false);
        }

        public void Intial()
        {
            IsPlay = false;
        }

        public void PlayEffect()
        {
            // Ignores calls while a run is active, so scale and rotation are not reset mid-spin.
            if (IsPlay)
            {
                return;
            }

            this.gameObject.SetActive(true);
            this.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            IsComplete = false;
            IsPlay = true;
            IsScale = false;

            if (CommonSetting.Instance.IsSound && (!Sound.isPlaying))
            {
                Sound.Play();
            }
        }

        protected void Update()
        {
            if (IsComplete)
            {
                return;
            }

            deltaTime = Time.deltaTime;
            // Capping the step at 0.3 s limits one long frame to 129.6° of turn and 0.48 of
            // shrink.
            if (deltaTime > 0.3f)
            {
                deltaTime = 0.3f;
            }

            // Turns 360 × 1.2 = 432° per second, applied as a negative z angle.
            this.gameObject.transform.localEulerAngles -= (360 * 1.2f * new Vector3(0, 0, 1) * deltaTime);

            if (IsScale)
            {
                // Shrinks by 1.6 per second from the 1.2 set in PlayEffect, so reaching 0.36 takes
                // about 0.84 / 1.6 = 0.525 s. The final step snaps to exactly 0.36.
                if (this.gameObject.transform.localScale.x > 0.36f)
                {
                    this.gameObject.transform.localScale -= (1.6f * new Vector3(1, 1, 1) * deltaTime);
                }
                else
                {
                    this.gameObject.transform.localScale = new Vector3(0.36f, 0.36f, 0.36f);
                    IsComplete = true;
                    if (Sound.isPlaying)
                    {
                        Sound.Stop();
                    }
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
