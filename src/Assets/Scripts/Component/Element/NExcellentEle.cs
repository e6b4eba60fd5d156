/*
 * Plays a one-shot "excellent" popup. Initialize builds the icon layers once, and
 * PlayEffect(delay) arms a countdown and shows the object at zero scale. Update waits out the
 * delay, then calls the private PlayEffect, which starts the tweens, particles and sound. The last
 * tween calls PlayEffectComplete, which sets IsComplete, hides the object and invokes
 * CompleteAction. Intial resets the state and kills the icon tweens, so a pending or running
 * effect is dropped without completing.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class NExcellentEle : MonoBehaviour
    {
        public bool IsPlay;
        public float Delay;
        public GameObject iconGo;
        public UI2DSprite icon2DSprite;
        public UI2DSprite iconDark2DSprite;
        public Action CompleteAction;

        public bool IsComplete = true;
      
        protected void Start()
        {

        }

        /// <summary>
        /// Places the popup 80 units above its parent and puts both sprites under iconGo, so the
        /// tweens on iconGo move and scale them together.
        /// </summary>
        public void Initialize()
        {
            gameObject.transform.localPosition = new Vector3(0, 80, 0);
            IsComplete = true;
            IsPlay = false;
            Delay = 0;
            iconGo = gameObject.AddGo("iconGo");
            icon2DSprite = iconGo.AddUISprite("icon2DSprite", Res.SpriteGet("GameScreen", "excllent"), 200, new Vector2(0, 0));
            iconDark2DSprite = iconGo.AddUISprite("iconDark2DSprite", Res.SpriteGet("GameScreen", "excllent2"), 200, new Vector2(0, 0)); 
        }

        public void Intial()
        {
            IsComplete = true;
            IsPlay = false;
            Delay = 0;
            gameObject.SetActive(false);
            // Killing the icon tweens keeps the final scale tween from calling PlayEffectComplete
            // after this reset.
            iconGo.transform.DOKill();
        }

        public void PlayEffect(float delay)
        {
            Delay = delay;
            IsComplete = false;
            IsPlay = true;
            gameObject.SetActive(true);
            // Zero scale keeps the popup invisible while Update counts the delay down.
            gameObject.transform.localScale = new Vector3(0, 0, 0);
        }

        void PlayEffect()
        {
            // Clearing IsPlay first makes Update call this only once per PlayEffect(delay).
            IsPlay = false;
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            iconGo.transform.DOKill();
            // Timeline in seconds from now: from 0 to 0.2 the icon rises from y -200 to 0 and
            // shrinks from 4x to 1x. From 0.8 to 1.0 it grows to 1.4x, and from 1.0 to 1.2 it
            // shrinks to nothing and then completes.
            iconGo.transform.localPosition = new Vector3(0, -200, 0);
            iconGo.transform.DOLocalMoveY(0, 0.2f);
            iconGo.transform.localScale = new Vector3(4, 4, 4);
            iconGo.transform.DOScale(1, 0.2f);
            iconGo.transform.DOScale(1.4f, 0.2f).SetDelay(0.8f);
            iconGo.transform.DOScale(0f, 0.2f).SetDelay(1f).OnComplete(PlayEffectComplete);

            List<Sprite> spriteListEffect = new List<Sprite>();
            spriteListEffect.Add(Res.SpriteGet("TRoot", "star_perfect1"));
            spriteListEffect.Add(Res.SpriteGet("TRoot", "star_perfect2"));
            // Each play adds a new particle container child.
            var particleEleContainer = gameObject.AddGo("ParticleEleContainer").AddComponent<ParticleEleContainer>();
            particleEleContainer.ParticleEleContainerType = string.Empty;
            particleEleContainer.Depth = 160;
            particleEleContainer.transform.localPosition = new Vector3(0, 40f, 0);
            particleEleContainer.Initialize(
                ParticleEleContainerData.ParticleEleContainerDatas["Effect"], 
                spriteListEffect);
            particleEleContainer.AddParticles(new Vector3(0, 0), true);
            if (CommonSetting.Instance.IsSound)
            {
                AudioSource.PlayClipAtPoint(Res.AudioClips["excellent"], new Vector3(0, 0, 0));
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
            if (!IsPlay)
            {
                return;
            }
            // A delay of 0 or less starts the effect on the first Update. A 0.5 s delay at 60 fps
            // waits about 30 frames.
            if (Delay > 0)
            {
                Delay -= Time.deltaTime;
                return;
            }
            PlayEffect();
        }
    }
}
