/*
 * A one-shot floating score that destroys itself. PlayEffect clamps x to [-200, 200] and waits 0.6
 * s. It then grows from 0 to 1.6 and rises 90 units in 0.1 s, and from 0.7 s eases the scale to
 * 1.1 over 3 s. The final tween's completion deactivates and destroys the object at about 3.7 s.
 * Meanwhile alpha holds for 2 s and fades at 3 per second, so the text is invisible from about
 * 2.33 s.
 */
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class GetScoreItemAllEle : MonoBehaviour
    {
        private UILabel scoreLabel;    //得分

        public float alphaDelay;

        protected void Start()
        {


        }

        public void Initialize()
        {
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            scoreLabel = gameObject.AddTTLabel("scoreLabel", Res.Arial, 50,
                new Vector2(0, 0));
            scoreLabel.text = string.Empty;
            scoreLabel.color = new Color(255 / (float)255, 255 / (float)255, 255 / (float)255);
            scoreLabel.fontStyle = FontStyle.Normal;
            scoreLabel.trueTypeFont = Res.RockoUltraFLF;
            scoreLabel.transform.localPosition = new Vector3(0, 0, 0);
        }

        public void PlayEffect(string GetScoreContent)
        {
            scoreLabel.text = GetScoreContent;

            // Keeps the label on screen horizontally; for example, x = -350 becomes -200 and x =
            // 260 becomes 200.
            if (gameObject.transform.localPosition.x < -200)
            {
                gameObject.transform.localPosition = new Vector3(-200, gameObject.transform.localPosition.y, 0);
            }
            else if (gameObject.transform.localPosition.x > 200)
            {
                gameObject.transform.localPosition = new Vector3(200, gameObject.transform.localPosition.y, 0);
            }

            gameObject.transform.DOKill();
            gameObject.transform.localScale = new Vector3(0, 0, 0);

            gameObject.transform.DOScale(1.6f, 0.1f).SetDelay(0.6f);
            // The rise target is computed now, from the clamped position.
            gameObject.transform.DOLocalMove(gameObject.transform.localPosition + new Vector3(0,90,0), 0.1f).SetDelay(0.6f);

            // Starts at 0.7 s, just as the 1.6 scale-up finishes.
            gameObject.transform.DOScale(1.1f, 3f).SetDelay(0.7f).OnComplete(PlayEffectComplete);

            alphaDelay = 2f;
            scoreLabel.alpha = 1f;
        }

        /// <summary>
        /// Called by the last tween; removes the object after hiding it for the rest of the frame.
        /// </summary>
        public void PlayEffectComplete()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        // Update is called once per frame
        protected void Update()
        {
            if (alphaDelay > 0)
            {
                alphaDelay -= Time.deltaTime;
                return;
            }
            scoreLabel.alpha -= 3f * Time.deltaTime;
        }
    }
}
