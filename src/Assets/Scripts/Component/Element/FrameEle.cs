/*
 * Plays a flipbook of sprites on a child UI2DSprite and forwards that sprite's press, drag-out and
 * release events to Action fields. Update advances one frame per elapsed SpriteFrameDelayDefault.
 * Each time the index runs past the last sprite, FrameCompleteAction fires. When not looping,
 * OnComplete also runs, which calls CompleteAction and optionally destroys the object, and
 * animation stops. PlayStart rewinds without rebuilding, so Initialize must have run first.
 */
using System.Collections.Generic;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class FrameEle : MonoBehaviour
    {
        public bool isComplete;            //当前动画是否执行完毕
        public bool isCompleteDestroy;     //当前动画执行完毕后是否需消失

        public bool isLoop = true;

        /// <summary>
        /// Index into SpriteList of the frame currently shown.
        /// </summary>
        public int index;

        /// <summary>
        /// Countdown to the next frame; it is reset to SpriteFrameDelayDefault after each step, so
        /// changing the default affects only later steps.
        /// </summary>
        public float spriteFrameDelay;
        public float SpriteFrameDelayDefault = 0.03f;

        public List<Sprite> SpriteList;

        public UI2DSprite uiSprite;

        public System.Action OnPressedAction;
        public System.Action OnDragOutedAction;
        public System.Action OnReleasedAction;

        public System.Action CompleteAction;
        public System.Action FrameCompleteAction;

        protected void Start()
        {
        }


        /// <summary>
        /// Loops by default, unlike PlayStart. SpriteList[0] requires a non-empty list. The list
        /// reference is stored, so later changes to it are seen by Update.
        /// </summary>
        public void Initialize(int depth, List<Sprite> spriteList, bool loop = true, bool completeDestroy = false)
        {
            isLoop = loop;
            isComplete = false;
            isCompleteDestroy = completeDestroy;
            SpriteList = spriteList;
            index = 0;
            spriteFrameDelay = SpriteFrameDelayDefault;

            uiSprite = gameObject.AddUISprite("FrameGo", SpriteList[0], depth, new Vector2(0, 0));
            uiSprite.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);       

            uiSprite.AddPressDragOutReleaseTrigger(
                new EventDelegate(OnPressed),
                new EventDelegate(OnDragOuted),
                        new EventDelegate(OnReleased));//添加鼠标拖拽时间
        }

        /// <summary>
        /// Resets the index but not the displayed sprite; the next step after the delay shows frame
        /// 1.
        /// </summary>
        public void PlayStart(bool loop = false)
        {
            isLoop = loop;
            isComplete = false;

            index = 0;
            spriteFrameDelay = SpriteFrameDelayDefault;
        }

        private void OnPressed()
        {
            if (OnPressedAction != null)
            {
                OnPressedAction();
            }
        }

        private void OnDragOuted()
        {
            if (OnDragOutedAction != null)
            {
                OnDragOutedAction();
            }
        }

        private void OnReleased()
        {
            if (OnReleasedAction != null)
            {
                OnReleasedAction();
            }
        }

        /// <summary>
        /// CompleteAction runs before any destroy; SetActive(false) hides the object immediately,
        /// since Unity defers Destroy to the end of the frame.
        /// </summary>
        public void OnComplete()
        {
            if (CompleteAction != null)
            {
                CompleteAction();
            }

            if (isCompleteDestroy)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }

        // Update is called once per frame
        protected void Update()
        {
            if (isComplete)
            {
                return;
            }

            // At most one frame advances per Update, however large deltaTime is.
            if (spriteFrameDelay > 0)
            {
                spriteFrameDelay -= Time.deltaTime;
            }
            else
            {
                index++;
                // With 3 sprites, index goes 2 → 3, and 3 > 2 triggers the wrap.
                if (index > SpriteList.Count - 1)
                {
                    if (!isLoop)
                    {
                        // Later lines still run this frame, so a finished non-looping animation
                        // ends showing SpriteList[0].
                        OnComplete();
                        isComplete = true;
                    }

                    // Fires on every wrap, whether looping or not.
                    if (FrameCompleteAction != null)
                    {
                        FrameCompleteAction();
                    }

                    index = 0;
                }

                uiSprite.sprite2D = SpriteList[index];

                spriteFrameDelay = SpriteFrameDelayDefault;
            }
        }
    }
}
