/*
 * Shows a one-shot "nice" popup. Initialize builds two stacked icon sprites under a child object,
 * and PlayEffect(delay) arms the element. Update counts the delay down, then starts the tweened
 * animation once. The icon drops in from below at four times its size, holds, swells and shrinks
 * away, then PlayEffectComplete hides the object and raises CompleteAction. A burst of yellow,
 * gravity-pulled particles and an optional sound start together with the tweens.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

using Assets.Scripts.Util;
using Assets.Scripts.Data;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Nice Element
    /// </summary>
    public class NiceEle : MonoBehaviour
    {
        /// <summary>
        /// True only between PlayEffect(delay) and the frame the animation starts; Update does
        /// nothing while it is false.
        /// </summary>
        public bool IsPlay;
        public bool IsComplete = true;

        public float Delay;

        public GameObject iconGo;
        public UI2DSprite icon2DSprite;
        public UI2DSprite iconDark2DSprite;
        public Action CompleteAction;

        protected void Start()
        {
        }

        public void Initialize()
        {
            gameObject.transform.localPosition = new Vector3(
                0f,
                80f,
                0f);

            IsComplete = true;
            IsPlay = false;
            Delay = 0f;

            iconGo = gameObject.AddGo("iconGo");

            icon2DSprite = iconGo.AddUISprite(
                "icon2DSprite",
                Res.SpriteGet("GameScreen", "nice_light"),
                200,
                new Vector2(0f, 0f));
            iconDark2DSprite = iconGo.AddUISprite(
                "iconDark2DSprite",
                Res.SpriteGet("GameScreen", "nice"),
                200,
                new Vector2(0f, 0f));
        }

        /// <summary>
        /// Returns the element to idle and hidden. Killing the icon tweens here also cancels the
        /// pending OnComplete, so CompleteAction does not fire for an animation cut short this way.
        /// </summary>
        public void Intial()
        {
            IsComplete = true;
            IsPlay = false;
            Delay = 0f;
            gameObject.SetActive(false);

            iconGo.transform.DOKill();
        }

        public void PlayEffect(float delay)
        {
            Delay = delay;

            IsComplete = false;
            IsPlay = true;
            gameObject.SetActive(true);

            // Zero scale keeps the armed element invisible through the delay; the private
            // PlayEffect sets it back to 1.
            gameObject.transform.localScale = new Vector3(
                0f,
                0f,
                0f);
        }

        private void PlayEffect()
        {
            IsPlay = false;
            gameObject.transform.localScale = new Vector3(
                1f,
                1f,
                1f);

            iconGo.transform.DOKill();

            iconGo.transform.localPosition = new Vector3(
                0f,
                -200f,
                0f);
            iconGo.transform.DOLocalMoveY(0f, 0.2f);
            iconGo.transform.localScale = new Vector3(
                4f,
                4f,
                4f);
            // The three scale tweens share one transform but are staggered by SetDelay: 4 to 1
            // over 0–0.2s, 1 to 1.4 over 0.8–1.0s, and 1.4 to 0 over 1.0–1.2s. Completion
            // therefore fires about 1.2s after the start.
            iconGo.transform.DOScale(1f, 0.2f);
            iconGo.transform.DOScale(1.4f, 0.2f).SetDelay(0.8f);
            iconGo.transform.DOScale(0f, 0.2f).SetDelay(1f).OnComplete(PlayEffectComplete);

            // play particle
            List<Sprite> sprites = new List<Sprite>();
            sprites.Add(
                Res.SpriteGet("TRoot", "yellow"));
            ParticleEleContainer particleEleCon = gameObject.AddGo(
                "ParticleEleContainer").AddComponent<ParticleEleContainer>();
            particleEleCon.ParticleEleContainerType = string.Empty;
            particleEleCon.Depth = 160;
            particleEleCon.gameObject.transform.localPosition = new Vector3(
                0f,
                40f,
                0f);
            // Needs ParticleEleContainerData.Intial to have run, because the preset dictionary is
            // null before that. The "Effect" preset has no file name, so the container takes its
            // sprite from the one-entry list. The empty container type spreads directions over the
            // full circle.
            particleEleCon.Initialize(ParticleEleContainerData.ParticleEleContainerDatas["Effect"], sprites);
            particleEleCon.AddParticles(new Vector3(0f, 0f), true);

            if (CommonSetting.Instance.IsSound == true)
            {
                AudioSource.PlayClipAtPoint(Res.AudioClips["nice"], new Vector3(0f, 0f));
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
            if (IsPlay == false)
            {
                return;
            }

            if (Delay > 0f)
            {
                Delay -= Time.deltaTime;
                return;
            }

            PlayEffect();
        }
    }
}
