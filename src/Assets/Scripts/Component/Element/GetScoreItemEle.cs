/*
 * Moves a score label from its position toward TarPosition, with speed proportional to the
 * remaining offset. The label shrinks and fades as it closes in and destroys itself once alpha
 * reaches 0.1 or less. PlayEffect sets the text, start, target and initial SpeedScale of 4. Update
 * does all the motion using CurPosition, not reading the transform back.
 */
using System;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class GetScoreItemEle : MonoBehaviour
    {
        public UILabel ScoreLabel;    //得分

        public Vector3 CurSpeed;                //当前速度
        public float SpeedScale;                //速度比列  

        public Vector3 CurPosition;             //当前位置
        public Vector3 TarPosition;             //目标位置

        protected void Start()
        {


        }

        public void Initialize()
        {
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            ScoreLabel = gameObject.AddTTLabel("ScoreLabel", Res.Arial, 36,
                new Vector2(0, 0));
            ScoreLabel.text = string.Empty;
            ScoreLabel.color = new Color(255 / (float)255, 255 / (float)255, 255 / (float)255);
            ScoreLabel.fontStyle = FontStyle.Normal;
            ScoreLabel.trueTypeFont = Res.RockoUltraFLF;
            ScoreLabel.transform.localPosition = new Vector3(0, 0, 0);
        }

        public void PlayEffect(string ScoreContent, Vector3 tarPosition)
        {
            ScoreLabel.text = ScoreContent;

            CurSpeed = new Vector3(0, 0, 0);
            SpeedScale = 4f;
            CurPosition = gameObject.transform.localPosition;
            TarPosition = tarPosition;

            ScoreLabel.alpha = 1f;
        }

        // Update is called once per frame
        protected void Update()
        {
            //更新速度
            CurSpeed = TarPosition - CurPosition;
            // While the vertical gap is 100 or more, SpeedScale decays from 4 by 1 per second;
            // below 100 the bands overwrite it.
            SpeedScale -= Time.deltaTime;

            // Bands by vertical gap: a gap of 80 gives 2, a gap of 30 gives 1, and a gap of 10
            // gives 0.1.
            if (Math.Abs(CurSpeed.y) < 100 && Math.Abs(CurSpeed.y) >= 60)
            {
                SpeedScale = 2;
            }
            else if (Math.Abs(CurSpeed.y) < 60 && Math.Abs(CurSpeed.y) >= 20)
            {
                SpeedScale = 1;
            }
            else if (Math.Abs(CurSpeed.y) < 20)
            {
                SpeedScale = 0.1f;
            }

            // For example, a gap of 200, SpeedScale 4 and deltaTime 0.02 give a 16-unit step.
            CurPosition += SpeedScale * CurSpeed * Time.deltaTime;

            // Snaps when the label reaches or passes the target height. If the target is not above
            // the start, this holds on the first frame and the label jumps there at once.
            if (CurPosition.y >= TarPosition.y)
            {
                // Zero speed puts the snapped label in the fastest-fading band below.
                CurSpeed = Vector3.zero;
                CurPosition = TarPosition;
            }

            gameObject.transform.localPosition = CurPosition;


            if (Math.Abs(CurSpeed.y) < 100 && Math.Abs(CurSpeed.y) >= 60)
            {
                ScoreLabel.alpha -= 0.6f * Time.deltaTime;
                // Shrinking stops once scale x is 0.4 or less, so it settles near 0.4.
                if (transform.localScale.x > 0.4f)
                {
                    transform.localScale -= 0.9f * new Vector3(1, 1, 1) * Time.deltaTime;
                }
            }
            else if (Math.Abs(CurSpeed.y) < 60)
            {
                ScoreLabel.alpha -= 1f * Time.deltaTime;
                if (transform.localScale.x > 0.4f)
                {
                    transform.localScale -= 1.8f * new Vector3(1, 1, 1) * Time.deltaTime;
                }
            }

            // Destroys the label once it has faded.
            if (ScoreLabel.alpha <= 0.1f)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
            }

        }

    }
}
