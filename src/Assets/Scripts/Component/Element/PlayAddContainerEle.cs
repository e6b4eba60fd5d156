/*
 * Releases a set of flying coins toward a target point. Setting CoinCount above zero makes the
 * next Update create that many PlayAddGoldEle children in one frame and reset the count. Each coin
 * starts near CurPosition, rises 40 units, then heads for TarPosition after its own random delay.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Play Add Container Element
    /// </summary>
    public class PlayAddContainerEle : MonoBehaviour
    {
        public int CoinCount;

        public Vector2 CurPosition;
        public Vector2 CurTempPosition;
        public Vector2 TarPosition;

        public float createGoldDelay;

        private PlayAddGoldEle curPlayAddGoldEle;

        protected void Start()
        {
        }

        public void Initialize()
        {
        }

        private void CreateGold()
        {
            for (int i = 0; i < CoinCount; i++)
            {
                // The start is offset by up to 60 units left or right and 0–20 up, so the coins
                // fan out from CurPosition.
                CurTempPosition = CurPosition;
                CurTempPosition +=
                    new Vector2(
                        UnityEngine.Random.Range(-60f, 60f),
                        UnityEngine.Random.Range(0f, 20f));

                // A new list per coin is needed because PlayAddGoldEle consumes its waypoint list
                // with RemoveAt.
                List<Vector2> tarPosition = new List<Vector2>();
                tarPosition.Add(
                    CurTempPosition +
                    new Vector2(
                        0f,
                        40f));
                tarPosition.Add(TarPosition);

                curPlayAddGoldEle = gameObject.AddGo("curPlayAddGoldEle").AddComponent<PlayAddGoldEle>();
                curPlayAddGoldEle.Initialize(10, CurTempPosition, tarPosition);
                curPlayAddGoldEle.Delay = UnityEngine.Random.Range(0.1f, 0.4f);
            }
            CoinCount = 0;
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
