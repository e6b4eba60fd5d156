/*
 * One falling coin. Initialize picks a one-sprite "Normal" or six-sprite animated list and plays
 * it through a FrameEle child at the given position. Update applies a downward acceleration of
 * 1100 units/s² to ySpeed and moves the child by it. Once the child's y drops below -300, the
 * whole coin object is destroyed.
 */
using Assets.Scripts.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class HomeGoldEle : MonoBehaviour
    {
        private bool isDestroy;

        /// <summary>
        /// Starts at zero unless set beforehand, so the coin falls from rest.
        /// </summary>
        public float ySpeed;

        private List<Sprite> spriteList;

        private GameObject frameGo;
        private FrameEle frameEle;

        protected void Start()
        {


        }

        public void Initialize(string type, int depth, Vector3 curPosition)
        {
            isDestroy = false;

            spriteList = new List<Sprite>();

            if (type == "Normal")
            {
                spriteList.Add(Res.SpriteGet("MenuScreen", "jingbi"));
            }
            else
            {
                spriteList.Add(Res.SpriteGet("GameScreen", "goldcoin_0"));
                spriteList.Add(Res.SpriteGet("GameScreen", "goldcoin_1"));
                spriteList.Add(Res.SpriteGet("GameScreen", "goldcoin_2"));
                spriteList.Add(Res.SpriteGet("GameScreen", "goldcoin_3"));
                spriteList.Add(Res.SpriteGet("GameScreen", "goldcoin_4"));
                spriteList.Add(Res.SpriteGet("GameScreen", "goldcoin_5"));
            }

            frameGo = gameObject.AddGo("frameGo");
            frameGo.transform.localPosition = curPosition;

            frameEle = frameGo.AddComponent<FrameEle>();
            // FrameEle loops by default, so the animation repeats while the coin falls.
            frameEle.Initialize(depth, spriteList);
            // Set after Initialize, so the first frame still waits 0.03 s and later frames 0.01 s.
            frameEle.SpriteFrameDelayDefault = 0.01f;

        }

        // Update is called once per frame
        protected void Update()
        {
            if (isDestroy)
            {
                return;
            }

            ySpeed += -1100 * Time.deltaTime;

            // The two-argument Vector3 sets z to 0, so the z given to Initialize lasts only until
            // the first Update.
            frameGo.transform.localPosition = new Vector3(frameGo.transform.localPosition.x, frameGo.transform.localPosition.y + ySpeed * Time.deltaTime);

            // For example, a coin starting at rest at y 450 crosses -300 after about sqrt(750 /
            // 550) ≈ 1.17 s.
            if (frameGo.transform.localPosition.y < -300)
            {
                isDestroy = true;
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }
    }
}
