/*
 * Adds four hidden glint sprites at fixed spots and, on request, makes each pop in and out twice
 * on a staggered schedule. PlayEffect uses the sprite fields Initialize sets, so Initialize must
 * run first.
 */
using Assets.Scripts.Util;
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Component.Element
{
    public class TarScoreStarEle : MonoBehaviour
    {
        private UI2DSprite Star1;
        private UI2DSprite Star2;
        private UI2DSprite Star3;
        private UI2DSprite Star4;

        protected void Start()
        {
        }

        public void Initialize()
        {
            // All four use the same "guang" image at depth 110. Their positions are local to this
            // GameObject, and each stays inactive until PlayEffect.
            Star1 = this.gameObject.AddUISprite("Star1", Res.SpriteGet("GameScreen", "guang"), 110, new Vector2(0, 0));
            Star1.gameObject.transform.localPosition = new Vector3(11.4f, 354.2f, 0f);
            Star1.gameObject.SetActive(false);

            Star2 = this.gameObject.AddUISprite("Star2", Res.SpriteGet("GameScreen", "guang"), 110, new Vector2(0, 0));
            Star2.gameObject.transform.localPosition = new Vector3(69.6f, 371.3f, 0f);
            Star2.gameObject.SetActive(false);

            Star3 = this.gameObject.AddUISprite("Star3", Res.SpriteGet("GameScreen", "guang"), 110, new Vector2(0, 0));
            Star3.gameObject.transform.localPosition = new Vector3(-87.3f, 378.2f, 0f);
            Star3.gameObject.SetActive(false);

            Star4 = this.gameObject.AddUISprite("Star4", Res.SpriteGet("GameScreen", "guang"), 110, new Vector2(0, 0));
            Star4.gameObject.transform.localPosition = new Vector3(-38f, 368.1f, 0f);
            Star4.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each star starts at scale 0 and gets four separate DOTween scale tweens, whose delays
        /// count from this call. Each tween begins when the previous one ends (delay plus 0.2 s),
        /// so they never overlap. Star1 grows to 1.4 over 0.1–0.3 s, shrinks to 0 over 0.3–0.5 s,
        /// grows to 1.6 over 1.1–1.3 s and shrinks over 1.3–1.5 s. Afterwards the stars stay active
        /// at scale 0.
        /// </summary>
        public void PlayEffect()
        {
            Star1.gameObject.SetActive(true);
            Star1.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            Star1.gameObject.transform.DOScale(1.4f, 0.2f).SetDelay(0.1f);
            Star1.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(0.3f);
            Star1.gameObject.transform.DOScale(1.6f, 0.2f).SetDelay(1.1f);
            Star1.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(1.3f);

            // Same pattern as Star1, 0.1 s later.
            Star2.gameObject.SetActive(true);
            Star2.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            Star2.gameObject.transform.DOScale(1.4f, 0.2f).SetDelay(0.2f);
            Star2.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(0.4f);
            Star2.gameObject.transform.DOScale(1.6f, 0.2f).SetDelay(1.2f);
            Star2.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(1.4f);

            // The second pair repeats the rhythm from 0.9 s with larger peaks of 1.6 and 1.8.
            // Star4 again lags by 0.1 s, so its last shrink ends at 2.4 s.
            Star3.gameObject.SetActive(true);
            Star3.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            Star3.gameObject.transform.DOScale(1.6f, 0.2f).SetDelay(0.9f);
            Star3.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(1.1f);
            Star3.gameObject.transform.DOScale(1.8f, 0.2f).SetDelay(1.9f);
            Star3.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(2.1f);

            Star4.gameObject.SetActive(true);
            Star4.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            Star4.gameObject.transform.DOScale(1.6f, 0.2f).SetDelay(1.0f);
            Star4.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(1.2f);
            Star4.gameObject.transform.DOScale(1.8f, 0.2f).SetDelay(2.0f);
            Star4.gameObject.transform.DOScale(0.0f, 0.2f).SetDelay(2.2f);


        }

        protected void Update()
        {
        }
    }
}
