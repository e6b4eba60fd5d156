/*
 * Sprays coins from one fixed local point while CoinCount is above zero. Update creates at most
 * one PlayCostGoldEle per interval, each with a random upward and rightward launch speed, and
 * counts CoinCount down to zero.
 */
using UnityEngine;
using DG.Tweening;
using System;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Play Cost Container Element
    /// </summary>
    public class PlayCostContainerEle : MonoBehaviour
    {
        public int CoinCount;

        public float createGoldDelay;

        private PlayCostGoldEle curPlayCostGoldEle;

        protected void Start()
        {
        }

        public void Initialize()
        {
        }

        private void CreateGold()
        {
            // The delay starts at zero, so the first coin appears at once. Later coins follow
            // every 0.01–0.06s, so ten coins take roughly 0.1 to 0.5s.
            if (createGoldDelay > 0f)
            {
                createGoldDelay -= Time.deltaTime;
            }
            else
            {
                createGoldDelay = UnityEngine.Random.Range(0.01f, 0.06f);

                curPlayCostGoldEle = gameObject.AddGo(
                    "PlayCostGoldEle").AddComponent<PlayCostGoldEle>();
                curPlayCostGoldEle.ySpeed = UnityEngine.Random.Range(600, 1200f);
                curPlayCostGoldEle.xSpeed = UnityEngine.Random.Range(60, 400f);
                curPlayCostGoldEle.Initialize(
                    10,
                    new Vector3(
                        -206f,
                        -260f,
                        0f));

                CoinCount--;
            }
        }

        protected void Update()
        {
            if (CoinCount > 0)
            {
                CreateGold();
            }
        }
    }
}
