/*
 * Plays the "impossible" popup: a flashing full-screen dark mask behind a character and an icon
 * that shake together, with long particles, sound and vibration. Initialize builds the layers
 * once, and PlayEffect(delay) arms the countdown. Update waits out the delay and then calls the
 * private PlayEffect. When the icon shake ends it calls PlayEffectComplete, which hides the object
 * and invokes CompleteAction. Intial hides the object and kills the icon tweens, so no completion
 * fires.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class NImpossibleEle : MonoBehaviour
    {
        public bool IsPlay;
        public float Delay;
        public GameObject iconGo;
        public UI2DSprite bg2DSprite;
        float bgADelay;
        public UI2DSprite role2DSprite;
        public UI2DSprite icon2DSprite;
        public UI2DSprite iconDark2DSprite;
        public Action CompleteAction;
        public bool IsComplete = true;
        protected void Start()
        {

        }

        public void Initialize()
        {
            gameObject.transform.localPosition = new Vector3(0, 80, 0);
            IsComplete = true;
            IsPlay = false;
            Delay = 0;
            iconGo = gameObject.AddGo("iconGo");
            // The mask size comes from the first UIRoot's manual width, and its manual height plus
            // 200, so a UIRoot must exist before this runs.
            bg2DSprite = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight + 200), false);
            bg2DSprite.color = new Color(0, 0, 0, 0.8f);
            // Here the character is a child of iconGo, so the shake moves it together with the
            // icon and the dark layer.
            role2DSprite = iconGo.AddUISprite("role2DSprite", Res.SpriteGet("GameScreen", "rondy_surprise"), 200, new Vector2(-31, 103));
            icon2DSprite = iconGo.AddUISprite("icon2DSprite", Res.SpriteGet("GameScreen", "impossible"), 201, new Vector2(0, 0) );
            iconDark2DSprite = iconGo.AddUISprite("iconDark2DSprite", Res.SpriteGet("GameScreen", "impossible2"), 200, new Vector2(-9.1f, 8.4f));
        }

        public void Intial()
        {
            IsComplete = true;
            IsPlay = false;
            Delay = 0;
            gameObject.SetActive(false);
            iconGo.transform.DOKill();
        }

        public void PlayEffect(float delay)
        {
            Delay = delay;
            IsComplete = false;
            IsPlay = true;
            gameObject.SetActive(true);
            gameObject.transform.localScale = new Vector3(0, 0, 0);
        }

        void PlayEffect()
        {
            IsPlay = false;
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            iconGo.transform.DOKill();
            // The icon is put back at its rest position before shaking, because a killed shake
            // leaves it wherever it stopped.
            iconGo.transform.localPosition = new Vector3(0, 0, 0);
            iconGo.transform.DOLocalMoveY(0, 0.2f);
            iconGo.transform.localScale = new Vector3(1, 1, 1);
            // This 4 s shake with strength 60 is the only timed tween, so PlayEffectComplete runs
            // about 4 s after the start.
            iconGo.transform.DOShakePosition(4f, 60f,20, 90, false).OnComplete(PlayEffectComplete);
            List<Sprite> spriteListEffect = new List<Sprite>();
            spriteListEffect.Add(Res.SpriteGet("TRoot", "star_perfect1"));
            spriteListEffect.Add(Res.SpriteGet("TRoot", "star_perfect2"));
            var particleEleContainer = gameObject.AddGo("ParticleEleContainer").AddComponent<ParticleEleContainer>();
            particleEleContainer.ParticleEleContainerType = string.Empty;
            particleEleContainer.Depth = 160;
            particleEleContainer.transform.localPosition = new Vector3(0, 40f, 0);
            // Uses the EffectLong particle data rather than the Effect data used by the excellent,
            // god and perfect popups.
            particleEleContainer.Initialize(
                ParticleEleContainerData.ParticleEleContainerDatas["EffectLong"],
                spriteListEffect);
            particleEleContainer.AddParticles(new Vector3(0, 0), true);

            if (CommonSetting.Instance.IsSound)
            {
                AudioSource.PlayClipAtPoint(Res.AudioClips["impossible"], new Vector3(0, 0, 0));
                Handheld.Vibrate();
            }
        }
       
        public void PlayEffectComplete()
        {
            IsComplete = true;
            gameObject.SetActive(false);
            if (CompleteAction != null)
            {
                CompleteAction();
            }
        }
        protected void Update()
        {
            // Every 0.04 s the mask alpha alternates between 0.1 and 0.9, starting on the first
            // frame because bgADelay starts at 0. This runs whenever the object is active,
            // including during the delay.
            if (bgADelay > 0)
            {
                bgADelay -= Time.deltaTime;
            }
            else
            {
                bgADelay = 0.04f;
                if (bg2DSprite.alpha >= 0.5f)
                {
                    bg2DSprite.alpha = 0.1f;
                }
                else
                {
                    bg2DSprite.alpha = 0.9f;
                }
            }
            if (!IsPlay)
            {
                return;
            }
            // Delay counts down only while IsPlay is set, and a delay of 0 or less starts the
            // effect on the first Update.
            if (Delay > 0)
            {
                Delay -= Time.deltaTime;
                return;
            }
            PlayEffect();
        }
    }
}
