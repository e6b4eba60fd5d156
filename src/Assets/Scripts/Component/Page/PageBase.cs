/*
 * Base for full-screen pages that share one static current page. Show(true) hides the previous
 * page, records this one and moves it to the origin. Show(false) stops every DOTween tween, parks
 * the page off screen and deactivates it.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Page
{
    public abstract class PageBase : MonoBehaviour
    {

        /// <summary>
        /// The single page shown at a time, shared by all subclasses.
        /// </summary>
        private static PageBase _curPage;

        /// <summary>
        /// 当前界面
        /// </summary>
        public static PageBase CurPage
        {
            get { return _curPage; }
            set
            {
                // Assigning a new page hides the previous one first.
                if (_curPage != null)//把前一个界面隐藏
                {
                    _curPage.Show(false);
                }
                _curPage = value;//记录当前界面
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Initialize()
        {

        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="dispaly"></param>
        public virtual void Show(bool dispaly)
        {
            if (dispaly)
            {
                // Re-showing the current page skips switching and only resets its position and
                // activation.
                if (CurPage != this)//如果当前界面不是我
                {
                    if (CurPage != null)
                    {
                        CurPage.Show(false);
                    }
                    CurPage = this;
                }
                gameObject.transform.localPosition = new Vector3(0, 0);
                gameObject.SetActive(true);
            }
            else
            {
                // KillAll stops every running tween in the app, not just this page's.
                DOTween.KillAll(false);
                // The page is parked two manual UIRoot widths to the right, at y = 0.
                gameObject.transform.localPosition = new Vector3(UIRoot.list[0].manualWidth * 2, UIRoot.list[0].manualHeight * 0);
                gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// 当前界面是否激活
        /// </summary>
        /// <returns></returns>
        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        protected virtual void Update()
        {

        }
    }
}
