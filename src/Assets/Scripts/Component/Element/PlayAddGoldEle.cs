/*
 * Moves one spinning coin through a list of waypoints and removes it at the last one. Initialize
 * takes the first waypoint as the current target, places the object and starts a six-frame coin
 * animation. Update waits out Delay, then moves the coin at constant speed toward the target,
 * switching to the next waypoint on arrival. The coin destroys itself once no waypoints remain and
 * it sits on the final target.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Play Add Gold Element
    /// if position eq tarPosition and tarPositionList count is 0, destroy this
    /// </summary>
    public class PlayAddGoldEle : MonoBehaviour
    {
        private bool isDestroy;

        public float Delay;

        /// <summary>
        /// Waypoints not yet reached, excluding the current TarPosition. This is the same list
        /// object passed to Initialize, and it shrinks as targets are taken.
        /// </summary>
        public List<Vector2> TarPositionList = new List<Vector2>();

        public float Speed;
        public Vector2 SpeedDirection;
        public Vector2 TarPosition;
        public Vector2 CurPosition;

        private List<Sprite> spriteList;
        private GameObject frameGo;
        private FrameEle frameEle;

        private Vector2 tempSpeedDirection;
        private float distance;

        protected void Start()
        {
        }

        public void Initialize(
            int depth,
            Vector2 curPosition,
            List<Vector2> tarPosition)
        {
            isDestroy = false;
            
            CurPosition = curPosition;

            // With an empty list, the target is the start point, so the first Update destroys the
            // coin.
            TarPositionList = tarPosition;
            if (TarPositionList.Count > 0)
            {
                TarPosition = TarPositionList[0];
                TarPositionList.RemoveAt(0);
            }
            else
            {
                TarPosition = CurPosition;
            }

            gameObject.transform.localPosition = CurPosition;
            gameObject.transform.localScale = new Vector3(
                1f,
                1f,
                1f) * 0.6f;

            // sprite
            spriteList = new List<Sprite>();
            spriteList.Add(
                Res.SpriteGet("GameScreen", "goldcoin_0"));
            spriteList.Add(
                Res.SpriteGet("GameScreen", "goldcoin_1"));
            spriteList.Add(
                Res.SpriteGet("GameScreen", "goldcoin_2"));
            spriteList.Add(
                Res.SpriteGet("GameScreen", "goldcoin_3"));
            spriteList.Add(
                Res.SpriteGet("GameScreen", "goldcoin_4"));
            spriteList.Add(
                Res.SpriteGet("GameScreen", "goldcoin_5"));
            frameGo = gameObject.AddGo("frameGo");
            frameEle = frameGo.AddComponent<FrameEle>();
            frameEle.Initialize(
                depth,
                spriteList,
                true,
                false);
            frameEle.SpriteFrameDelayDefault = 0.01f;
        }

        protected void Update()
        {
            if (isDestroy == true)
            {
                return;
            }

            // Vector2 equality in Unity is approximate, but it holds here because arrival assigns
            // TarPosition exactly.
            if (TarPositionList.Count <= 0 && CurPosition == TarPosition)
            {
                isDestroy = true;
                gameObject.SetActive(false);
                GameObject.Destroy(gameObject);
            }
            
            if (Delay > 0f)
            {
                Delay -= Time.deltaTime;
                return;
            }

            // With the add container's two-point path, one waypoint left means the coin is on its
            // first leg, the 40-unit rise. That leg runs at 100 units per second (about 0.4s); the
            // final leg uses 600.
            if (TarPositionList.Count == 1)
            {
                Speed = 100f;
            }
            else
            {
                Speed = 600f;
            }
            if (CurPosition == TarPosition && TarPositionList.Count > 0)
            {
                TarPosition = TarPositionList[0];
                TarPositionList.RemoveAt(0);
            }

            tempSpeedDirection = TarPosition - CurPosition;
            // Straight-line length of the gap. When it is zero the direction below has no meaning,
            // but the snap branch then ignores it.
            distance =
                Convert.ToSingle(
                    Math.Pow(
                        Math.Pow(
                            tempSpeedDirection.x,
                            2) +
                        Math.Pow(
                            tempSpeedDirection.y,
                            2),
                        0.5));
            SpeedDirection = tempSpeedDirection / distance;

            // Snapping when the remaining gap fits in this frame's step keeps the coin from
            // overshooting and makes the equality checks exact.
            if (distance <= Speed * Time.deltaTime)
            {
                CurPosition = TarPosition;
            }
            else
            {
                CurPosition += SpeedDirection * Speed * Time.deltaTime;
            }

            gameObject.transform.localPosition = CurPosition;
        }
    }
}
