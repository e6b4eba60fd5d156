/*
 * Shows a spinning loading icon. Initialize builds the icon child at a given position, the
 * IsLoading setter shows or hides it, and Update turns it while loading is on. Initialize must run
 * before IsLoading is set, because the setter and Update both use the object it creates.
 */
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class LoadingEle : MonoBehaviour
    {
        /// <summary>
        /// 加载中
        /// </summary>
        private bool _isLoading = false;
        /// <summary>
        /// Setting the flag also switches the icon's active state, so the icon is visible exactly
        /// while the last value set is true.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                if (_isLoading)
                {
                    loadingGo.SetActive(true);
                }
                else
                {
                    loadingGo.SetActive(false);
                }


            }
        }

        private GameObject loadingGo;
        #region 初始化

        protected void Start()
        {

        }

        public void Initialize(Vector3 pos)
        {
            loadingGo = gameObject.AddGo("loadingGo");

            loadingGo.AddUISprite("UISprite", Res.SpriteGet("TRoot", "loadingIcon"), 120, pos);
        }

        #endregion

        protected void Update()
        {
            // Turns the icon by -360 degrees on Z per second, one clockwise turn each second at
            // any frame rate; at 60 fps each frame turns it 6 degrees.
            if (_isLoading)
            {
                //进行动态加载菊花
                loadingGo.transform.localEulerAngles += new Vector3(0, 0, -360) * Time.deltaTime;
            }
        }
    }
}
