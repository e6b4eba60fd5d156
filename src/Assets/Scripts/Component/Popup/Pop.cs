/*
 * Base for popups: it keeps a static PopList of open popups, in the order they were shown, with
 * the last one on top. Each newly shown panel gets a render queue and depth 10 above the current
 * top, and GameRoot's CurPop and CurLayer are kept in step. Initialize must run before Show,
 * because it creates PopList and the UIPanel. Showing with autoClose true first closes every open
 * pop through its own Close, which in a subclass may only start an animation.
 */
using System.Collections.Generic;

using UnityEngine;
using Assets.Scripts.Component.Element;

using DG.Tweening;

namespace Assets.Scripts.Component.Popup
{
    /// <summary>
    /// Desc : 菜单独立窗口弹窗特效基础类
    /// </summary>
    public abstract class Pop : MonoBehaviour
    {
        public delegate void CloseDelegate();
        public static List<Pop> PopList;

        public bool _autoClose = true;
        public bool IsInitialize;

        public UIPanel Panel;

        public CloseDelegate DoCloseDelegate;

        protected Pop() {}

        /// <summary>
        /// 初始化。
        /// </summary>
        public virtual void Initialize()
        {
            // A repeated call returns here, so a second UIPanel is never added.
            if (IsInitialize)
            {
                return;
            }
            IsInitialize = true;

            if (PopList == null)
            {
                PopList = new List<Pop>();
            }

            Panel = this.gameObject.AddComponent<UIPanel>();
            Panel.renderQueue = UIPanel.RenderQueue.StartAt;
            // The first popup starts at render queue 6000 and depth 10.
            Panel.startingRenderQueue = 6000;
            Panel.depth = 10;
        }

        public virtual void Show(bool autoClose = true)
        {
            _autoClose = autoClose;

            this.Showup(autoClose);
        }

        public virtual void Showup(bool autoClose = true)
        {
            _autoClose = autoClose;

            if (PopList.Contains(this))
            {
                // Removing it first means a reshown popup moves to the top instead of appearing
                // twice, and it is kept out of the closing loop below.
                PopList.Remove(this);
            }

            if (_autoClose)
            {
                if (PopList != null)
                {
                    if (PopList.Count > 0)
                    {
                        // The loop walks backward because base Close removes entries, and removing
                        // from the end keeps the remaining indexes valid.
                        for (int i = PopList.Count - 1; i >= 0; i--)
                        {
                            PopList[i].Close();
                        }
                    }
                }
            }

            if (PopList.Count > 0)
            {
                // For example, if the top pop has 6000 and depth 10, this one gets 6010 and depth
                // 20.
                Panel.startingRenderQueue = PopList[PopList.Count - 1].Panel.startingRenderQueue + 10;
                Panel.depth = PopList[PopList.Count - 1].Panel.depth + 10;
                PopList.Add(this);
            }
            else
            {
                Panel.startingRenderQueue = 6000;
                Panel.depth = 10;
                PopList.Add(this);
            }

            this.gameObject.SetActive(true);

            GameRoot.Instance.CurLayer = GameRoot.POP;
            GameRoot.Instance.CurPop = this;
            // Cleared on every show, so a caller must assign DoCloseDelegate after calling Show.
            DoCloseDelegate = null;
        }

        public virtual void Close()
        {
            if (PopList.Contains(this))
            {
                PopList.Remove(this);
            }

            this.gameObject.SetActive(false);

            if (DoCloseDelegate != null)
            {
                DoCloseDelegate();
            }

            // After removal the last remaining entry becomes the current pop; with none left, the
            // layer returns to UI.
            if (PopList.Count > 0)
            {
                GameRoot.Instance.CurLayer = GameRoot.POP;
                GameRoot.Instance.CurPop = PopList[PopList.Count - 1];
            }
            else
            {
                GameRoot.Instance.CurLayer = GameRoot.UI;
                GameRoot.Instance.CurPop = null;
            }
        }

        /// <summary>
        /// 更新。
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Only the topmost popup reacts, so one Escape press closes one popup.
                if (GameRoot.Instance.CurPop == this)
                {
                    Close();
                }
            }
        }
    }
}
