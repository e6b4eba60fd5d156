/*
 * Shows a score text 280 units above the parent's origin. PlayEffect sets the text, pops the scale
 * from 0 to 1 over 0.2 s and keeps full alpha for 4 s. Update then fades alpha by 1 per second, so
 * the text is gone about 1 s later. Initialize must run first.
 */
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class GetScoreEle : MonoBehaviour
    {
        private UILabel getScoreLabel;    //得分

        public float alphaDelay;

        protected void Start()
        {
        }

        public void Initialize()
        {
            gameObject.transform.localPosition = new Vector3(0, 280, 0);
            getScoreLabel = gameObject.AddTTLabel("getScoreLabel", Res.Arial, 30,
                new Vector2(0, 0));
            getScoreLabel.text = string.Empty;
            // The colour is given as 0–255 components divided down to Unity's 0–1 range.
            getScoreLabel.color = new Color(255 / (float)255, 199 / (float)255, 27 / (float)255);
            getScoreLabel.fontStyle = FontStyle.Normal;
            getScoreLabel.trueTypeFont = Res.RockoUltraFLF;
            getScoreLabel.effectStyle = UILabel.Effect.Shadow;
            getScoreLabel.transform.localPosition = new Vector3(0, 0, 0);
        }

        public void PlayEffect(string GetScoreContent)
        {
            getScoreLabel.text = GetScoreContent;

            // Kills a still-running pop tween so a repeat call restarts from scale 0.
            gameObject.transform.DOKill();
            gameObject.transform.localScale = new Vector3(0, 0, 0);
            gameObject.transform.DOScale(1f, 0.2f);

            alphaDelay = 4f;
            getScoreLabel.alpha = 1f;
        }

        // Update is called once per frame
        protected void Update()
        {
            if (alphaDelay > 0)
            {
                alphaDelay -= Time.deltaTime;
                return;
            }
            // Fading continues every frame after the hold; nothing here stops it.
            getScoreLabel.alpha -= Time.deltaTime;
        }
    }
}
