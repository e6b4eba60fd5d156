/*
 * Drives a bold, shadowed label that counts from its shown value toward a target. SetNumber jumps
 * straight to a value with no animation. Assigning tarNumber alone makes Update step curNumber
 * toward it and redraw FrontString plus the current value after each step. Initialize must run
 * first, because both paths write to numberLabel.
 */
using UnityEngine;
using DG.Tweening;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Number Element
    /// </summary>
    public class NumberEle : MonoBehaviour
    {
        /// <summary>
        /// Wait applied after every step. Delay is reloaded from this value, and it elapses before
        /// ChangeDelay starts counting.
        /// </summary>
        public float DelaySet;
        public float Delay;
        public float ChangeDelaySet = 0.1f;
        public float ChangeDelay;

        public UILabel numberLabel;
        public int curNumber;
        public int tarNumber;

        public string FrontString = string.Empty;

        protected void Start()
        {
        }

        public void Initialize()
        {
            numberLabel = gameObject.AddTTLabel(
                "numberLabel",
                Res.Arial,
                20f,
                new Vector2(0f, 0f),
                100,
                UILabel.Overflow.ResizeFreely,
                NGUIText.Alignment.Automatic,
                UIWidget.Pivot.Center);
            numberLabel.text = "0";
            numberLabel.color = Color.white;
            numberLabel.fontStyle = FontStyle.Bold;
            numberLabel.effectStyle = UILabel.Effect.Shadow;
            numberLabel.transform.localPosition = new Vector3(
                0f,
                0f,
                0f);
        }

        public void SetNumber(int number)
        {
            this.curNumber = number;
            this.tarNumber = number;
            numberLabel.text = this.FrontString + this.tarNumber.ToString();
        }

        protected void Update()
        {
            if (curNumber == tarNumber)
            {
                return;
            }

            if (Delay > 0f)
            {
                Delay -= Time.deltaTime;
                return;
            }

            if (ChangeDelay > 0f)
            {
                ChangeDelay -= Time.deltaTime;
                return;
            }

            if (curNumber < tarNumber)
            {
                // Far from the target, the step is a fifth of the gap (integer division) with a
                // 0.01s wait at the default ChangeDelaySet. Within 5 of the target, it moves by
                // one with a 0.16s wait. From 0 toward 100 the value runs 20, 36, 48, 58 and so
                // on, ends in single steps, and never overshoots.
                if ((tarNumber - curNumber) / 5.0 < 1.0)
                {
                    ChangeDelay = 1.6f * ChangeDelaySet;
                    curNumber++;
                }
                else
                {
                    ChangeDelay = 0.1f * ChangeDelaySet;
                    curNumber += (tarNumber - curNumber) / 5;
                }
            }
            else if (curNumber > tarNumber)
            {
                if ((curNumber - tarNumber) / 5.0 < 1.0)
                {
                    ChangeDelay = 1.6f * ChangeDelaySet;
                    curNumber--;
                }
                else
                {
                    ChangeDelay = 0.1f * ChangeDelaySet;
                    curNumber -= (curNumber - tarNumber) / 5;
                }
            }
            numberLabel.text = this.FrontString + this.curNumber.ToString();
            Delay = DelaySet;
        }
    }
}
