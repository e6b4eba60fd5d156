/*
 * Adds up frame time and, once it reaches Interval (3 seconds by default), resets to zero and
 * shakes the transform's position for half a second.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Effect
{
    /// <summary>
    /// Desc : 每隔一段时间抖动一下，吸引玩家注意
    /// </summary>
    public class ShakeEff : MonoBehaviour
    {
        public float Interval = 3f;
        private float _timer;

        protected void Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= Interval)
            {
                _timer = 0;
                transform.DOShakePosition(0.5f, 5f, 20, 90, false);
            }
        }
    }
}
