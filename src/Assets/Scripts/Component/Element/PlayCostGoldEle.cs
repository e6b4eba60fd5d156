/*
 * Flies one spinning coin along a falling arc and removes it once it drops below y -400.
 * Initialize places a child frame animation of six coin sprites at the given point with a random
 * 0.5–0.8 scale. Update then applies gravity to ySpeed, moves the child by both speeds, fades it
 * and checks the floor.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Play Cost Gold Element
    /// if y position lower -400, destroy this
    /// </summary>
    public class PlayCostGoldEle : MonoBehaviour
    {
        private bool isDestroy;

        public float xSpeed;
        public float ySpeed;

        private List<Sprite> spriteList;
        private GameObject frameGo;
        private FrameEle frameEle;

        protected void Start()
        {
        }

        public void Initialize(
            int depth,
            Vector3 curPosition)
        {
            isDestroy = false;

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
            frameGo.transform.localPosition = curPosition;
            frameGo.transform.localScale = new Vector3(
                1f,
                1f,
                1f) * UnityEngine.Random.Range(0.5f, 0.8f);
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

            // Gravity of 1320 units/s². A coin launched upward at 600 from y -260 peaks near y
            // -124 after about 0.45s and falls below -400 roughly 0.65s later.
            ySpeed += -22 * 60 * Time.deltaTime;
            frameGo.transform.localPosition += new Vector3(
                xSpeed * Time.deltaTime,
                ySpeed * Time.deltaTime);

            // Fades by 0.36 alpha per second, so a coin that started fully opaque becomes
            // transparent after about 2.8s if it has not already fallen out.
            frameEle.uiSprite.alpha -= 360f * 0.001f * Time.deltaTime;

            if (frameGo.transform.localPosition.y <
                -400f)
            {
                isDestroy = true;
                gameObject.SetActive(false);
                GameObject.Destroy(gameObject);
            }
        }
    }
}
