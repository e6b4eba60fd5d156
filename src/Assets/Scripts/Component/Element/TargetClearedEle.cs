/*
 * Flies a level-clear badge from below into a fixed spot and reports when it lands. Initialize
 * adds the sprite and hides it. PlayEffect shows it, tweens scale and position together, plays a
 * sound and spawns a particle burst. When the move tween completes, it sets IsComplete and invokes
 * CompleteAction.
 */
using System.Collections.Generic;
using Assets.Scripts.Component.Page;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Component.Element
{
    public class TargetClearedEle : MonoBehaviour
    {
        public bool IsComplete;
        public Vector3 TarPosition;

        public UI2DSprite Target2DSprite;

        public System.Action CompleteAction;

        protected void Start()
        {
        }

        public void Initialize()
        {
            // Landing point, local to the parent. PlayEffect places the particles 40 units above
            // it, at (123.4, 371, 0).
            TarPosition = new Vector3(123.4f, 331f, 0f);

            Target2DSprite = this.gameObject.AddUISprite("Target2DSprite", Res.SpriteGet("GameScreen", "levelclear"), 22, new Vector2(0, 0));

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Killing the tweens also drops their OnComplete callback, so a run reset here never sets
        /// IsComplete or calls CompleteAction.
        /// </summary>
        public void Intial()
        {
            IsComplete = false;
            this.gameObject.SetActive(false);
            this.gameObject.transform.DOKill();
        }

        public void PlayEffect()
        {
            IsComplete = false;
            this.gameObject.SetActive(true);
            // Clears running tweens so a repeated call restarts from the start values instead of
            // running two moves at once.
            this.gameObject.transform.DOKill();

            // The shrink from 3.6 and the move from (0, -300) both last 0.36 s, so the badge
            // reaches normal size as it arrives.
            this.gameObject.transform.localScale = new Vector3(3.6f, 3.6f, 3.6f);
            this.gameObject.transform.DOScale(1f, 0.36f);

            this.gameObject.transform.localPosition = new Vector3(0f, -300f, 0f);
            this.gameObject.transform.DOLocalMove(TarPosition, 0.36f, false).OnComplete(PlayEffectComplete);

            if (CommonSetting.Instance.IsSound)
            {
                AudioSource.PlayClipAtPoint(Res.AudioClips["get_target"], new Vector3(0, 0, 0));
            }


            List<Sprite> list = new List<Sprite>();
            list.Add(Res.SpriteGet("TRoot", "star_perfect1"));
            list.Add(Res.SpriteGet("TRoot", "star_perfect2"));
            // Each call adds a new particle container under GamePage's front container.
            ParticleEleContainer particleEleContainer = GamePage.Instance.frontContainer.gameObject.AddGo("ParticleEleContainer", string.Empty).AddComponent<ParticleEleContainer>();
            particleEleContainer.ParticleEleContainerType = string.Empty;
            particleEleContainer.Depth = 140;
            particleEleContainer.gameObject.transform.localPosition = TarPosition + new Vector3(0, 40, 0);
            particleEleContainer.Initialize(ParticleEleContainerData.ParticleEleContainerDatas["TargetClear"], list);
            particleEleContainer.AddParticles(new Vector3(0, 0), true);
        }

        public void PlayEffectComplete()
        {
            IsComplete = true;
            if (CompleteAction != null)
            {
                CompleteAction();
            }
        }

        protected void Update()
        {
        }
    }
}
