/*
 * Shows a "+" bonus number that counts from GameConfig.SCORE_BONUS to Bonus through a NumberEle
 * child. It then flies straight to TarPosition while shrinking and fading, fires CompleteAction
 * and hides itself without being destroyed. Initialize builds the child once; Intial resets to
 * hidden and idle; PlayEffect restarts the sequence. Callers set Bonus and TarPosition before
 * PlayEffect. Update waits 1.6 s, then re-waits 0.2 s after every frame the count differs, and
 * moves only once the count has arrived.
 */
using System;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class GetScoreLeftBonusEle : MonoBehaviour
    {
        public int Bonus;         //奖励金币数

        public NumberEle ScoreBonusEle;

        /// <summary>
        /// When true, Update does nothing; Initialize, Intial and arrival set it.
        /// </summary>
        private bool isComplete;
        /// <summary>
        /// Remaining wait in seconds; while positive, Update neither moves nor checks the count.
        /// </summary>
        public float Delay;
        public float DelayDefault;

        /// <summary>
        /// Flight speed in units per second, set to 200 by Initialize.
        /// </summary>
        public float Speed;
        public Vector2 SpeedDirection;

        public Vector2 CurPosition;          //当前位置
        public Vector2 TarPosition;          //目标位置


        public Action CompleteAction;        //完成回调

        protected void Start()
        {
        }

        public void Initialize()
        {
            Bonus = 0;

            gameObject.transform.localPosition = new Vector3(0, 100, 0);
            gameObject.SetActive(false);

            // The child object owns the label and the counting; this class only reads curNumber
            // and tarNumber.
            ScoreBonusEle = gameObject.AddGo("ScoreBonusEle", string.Empty).AddComponent<NumberEle>();
            ScoreBonusEle.Initialize();
            ScoreBonusEle.FrontString = "+";
            ScoreBonusEle.transform.localPosition = new Vector3(0, 0, 0);

            ScoreBonusEle.numberLabel.pivot = UIWidget.Pivot.Center;
            ScoreBonusEle.numberLabel.depth = 200;
            ScoreBonusEle.numberLabel.fontStyle = FontStyle.Normal;
            ScoreBonusEle.numberLabel.trueTypeFont = Res.RockoUltraFLF;
            ScoreBonusEle.numberLabel.fontSize = 60;
            ScoreBonusEle.numberLabel.color = Color.yellow;

            ScoreBonusEle.ChangeDelaySet = 0.2f;

            ScoreBonusEle.SetNumber(GameConfig.SCORE_BONUS);

            isComplete = true;
            Delay = 0;
            Speed = 200;
            
        
        }
        public void Intial()
        {
            Bonus = 0;

            gameObject.transform.localPosition = new Vector3(0, 100, 0);
            gameObject.SetActive(false);
            isComplete = true;
        }
        public void PlayEffect()
        {
            // Resets the count start before the target is set, so every playback counts from
            // SCORE_BONUS to Bonus.
            ScoreBonusEle.SetNumber(GameConfig.SCORE_BONUS);

            ScoreBonusEle.tarNumber = Bonus;

            isComplete = false;
            Delay = 1.6f;
            DelayDefault = 0.2f;
            // Same start point as Initialize, so a replay begins from (0, 100) whatever the last
            // flight did.
            CurPosition = new Vector2(0, 100);            
            
            gameObject.SetActive(true);
            gameObject.transform.localPosition = CurPosition;
            gameObject.transform.localScale = new Vector3(1, 1, 1);

            ScoreBonusEle.numberLabel.alpha = 1;
            ScoreBonusEle.ChangeDelaySet = 0.4f;
        }

        private Vector2 tempSpeedDirection;
        private float distance;

        // Update is called once per frame
        protected void Update()
        {
            if (isComplete)
            {
                return;
            }


            // Arrival is checked before the delay, so completion is not held up by a pending wait.
            if (ScoreBonusEle.curNumber == ScoreBonusEle.tarNumber && CurPosition == TarPosition)
            {
                if (CompleteAction != null)
                {
                    CompleteAction();
                }

                isComplete = true;
                gameObject.SetActive(false);
            }


            if (Delay > 0)
            {
                Delay -= Time.deltaTime;
                return;
            }

            // While counting, pause 0.2 s between checks.
            if (ScoreBonusEle.curNumber != ScoreBonusEle.tarNumber)
            {
                Delay = DelayDefault;
            }

            if (ScoreBonusEle.curNumber == ScoreBonusEle.tarNumber)
            {

                tempSpeedDirection = TarPosition - CurPosition;
                // Euclidean distance; for example, an offset of (30, 40) gives 50.
                distance = Convert.ToSingle(Math.Pow(Math.Pow(tempSpeedDirection.x, 2) + Math.Pow(tempSpeedDirection.y, 2), 0.5));
                SpeedDirection = tempSpeedDirection / distance;

                // Snaps when this frame's step would reach or pass the target; for example, Speed
                // 200 and deltaTime 0.02 give a 4-unit step.
                if (distance <= Speed * Time.deltaTime)
                {
                    CurPosition = TarPosition;
                }
                else
                {
                    CurPosition += SpeedDirection * Speed * Time.deltaTime;
                }

                // Shrinks 0.2 per second down to a floor of 0.1.
                if (gameObject.transform.localScale.x > 0.1f)
                {
                    gameObject.transform.localScale -= 0.2f * new Vector3(1, 1, 1) * Time.deltaTime;
                }
                else
                {
                    gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                }
                ScoreBonusEle.numberLabel.alpha -= 0.1f * Time.deltaTime;

            }

            // Also re-applied during the counting phase, when CurPosition has not changed.
            gameObject.transform.localPosition = CurPosition;

        }

    }
}
