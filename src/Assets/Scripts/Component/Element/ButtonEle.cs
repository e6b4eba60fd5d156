/*
 * Builds a clickable sprite as a child object and drives it through press, drag-out and release
 * events. Press swaps in the press sprite, shrinks the child to 0.86, plays a click sound and
 * clears OnReleaseCancel. Drag-out restores the normal look and sets OnReleaseCancel, so the
 * release that follows is ignored. Release restores the look and fires OnRelease. Initialize must
 * run before any event or the Sprite setter, because both use _backSprite, which Initialize
 * creates. Each handler does nothing while this component is disabled.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using System;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class ButtonEle : MonoBehaviour
    {
        /// <summary>
        /// When true, press scales the child to 0.86 and drag-out or release sets it back to 1.
        /// </summary>
        public bool _autoEffect;                // 是否自动实现点击缩小效果
        /// <summary>
        /// The child created in Initialize; scaling it leaves this object's own transform
        /// untouched.
        /// </summary>
        GameObject _buttonGo;

        public UI2DSprite _backSprite;
        Sprite _sprite;
        Sprite _pressSprite;
        /// <summary>
        /// Key into Res.AudioClips; Initialize falls back to "button_click" when the argument is
        /// null or empty.
        /// </summary>
        string _pressSound;

        /// <summary>
        /// The sound plays only when this flag and the global CommonSetting.Instance.IsSound are
        /// both true.
        /// </summary>
        public bool IsPlaySound = true;

        #region public函数

        public Action<GameObject> OnPress;
        public Action<GameObject> OnDragOut;
        /// <summary>
        /// Cleared on every press and set on drag-out; while true, OnReleased returns early, so
        /// OnRelease does not fire for that gesture.
        /// </summary>
        public bool OnReleaseCancel;
        public Action<GameObject> OnRelease;

        public Sprite Sprite
        {
            get
            {
                return this._sprite;
            }
            set
            {
                this._sprite = value;
                // Shows the new sprite at once, so _backSprite must already exist.
                this._backSprite.sprite2D = this._sprite;
            }
        }

        public Sprite PressSprite
        {
            get
            {
                return this._pressSprite;
            }
            set
            {
                // Only stored; it is shown on the next press.
                this._pressSprite = value;
            }
        }

        #endregion

        /// <summary>
        /// pos moves this object; the sprite child sits at this object's local origin.
        /// </summary>
        public void Initialize(int depth, Vector2 pos, Sprite sprite, Sprite pressSprite = null,string pressSound = null, bool autoEffect = true)
        {
            
                gameObject.transform.localPosition = pos;
                _autoEffect = autoEffect;
                _sprite = sprite;
                _pressSprite = pressSprite;
                // The trigger receives its delegates in press, drag-out, release order, which
                // matches the three handlers below.
                _backSprite = gameObject.AddUISprite("_buttonGo",
                    sprite, depth, new Vector3(0, 0, 0)).AddPressDragOutReleaseTrigger(
                    new EventDelegate(OnPressed), new EventDelegate(OnDragOuted),
                        new EventDelegate(OnReleased));
                _buttonGo = _backSprite.gameObject;
                _backSprite.sprite2D = sprite;
                if (string.IsNullOrEmpty(pressSound))
                {
                    _pressSound = "button_click";
                }
                else
                {
                    _pressSound = pressSound;
                }
           
        }

        private void OnPressed()
        {
            if (!this.enabled)
            {
                return;
            }
            // With no press sprite, the current sprite stays during the press.
            if (_pressSprite != null)
            {
                _backSprite.sprite2D = _pressSprite;
            }
            if (_autoEffect)
            {
                _buttonGo.transform.localScale = new Vector3(0.86f, 0.86f, 0.86f);
            }
            if (CommonSetting.Instance.IsSound&&IsPlaySound)
            {
                // Plays at world origin; the key must exist in Res.AudioClips.
                AudioSource.PlayClipAtPoint(Res.AudioClips[_pressSound], new Vector3(0, 0, 0));
            }
            // Reset here so that a drag-out from an earlier gesture cannot suppress this gesture's
            // release.
            OnReleaseCancel = false;
            if (OnPress != null)
            {
                // Callbacks get this object, not the child sprite.
                OnPress(gameObject);
            }
        }

        private void OnDragOuted()
        {
            if (!this.enabled)
            {
                return;
            }
            if (_sprite != null)
            {
                _backSprite.sprite2D = _sprite;
            }
            if (_autoEffect)
            {
                _buttonGo.transform.localScale = new Vector3(1, 1, 1);
            }
            OnReleaseCancel = true;
            if (OnDragOut != null)
            {
                OnDragOut(gameObject);
            }
        }

        private void OnReleased()
        {
            if (!this.enabled)
            {
                return;
            }
            // Set by a drag-out since the last press; the look was already restored there.
            if (OnReleaseCancel)
            {
                return;
            }
            if (_sprite != null)
            {
                _backSprite.sprite2D = _sprite;
            }
            if (_autoEffect)
            {
                _buttonGo.transform.localScale = new Vector3(1, 1, 1);
            }
            if (OnRelease != null)
            {
                OnRelease(gameObject);
            }
        }

        // Update is called once per frame
        protected void Update()
        {
        }
    }
}
