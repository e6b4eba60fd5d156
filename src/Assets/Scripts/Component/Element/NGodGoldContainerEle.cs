/*
 * Spawns falling coin sprites. While it is active, NGodGoldContainerEle adds three NGodGoldEle
 * children every 0.1 s from its Update. Each NGodGoldEle animates its frames, falls under constant
 * gravity and destroys itself once below y -400. The container keeps no list of coins, and each
 * coin ends its own lifetime.
 */
using Assets.Scripts.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class NGodGoldContainerEle : MonoBehaviour
    {
        string type = "Rotate";
        protected void Start()
        {

        }

        public void Initialize()
        {
        }

        public float createGoldDelay;
        private NGodGoldEle curNGodGoldEle;
        /// <summary>
        /// createGoldDelay starts at 0, so the first Update spawns a batch at once, and after that
        /// about 30 coins appear each second. Each coin starts at x -250 to 250, y 420 to 460,
        /// depth 10, with a downward speed of 600 to 800 and a scale of 0.5 to 1.
        /// </summary>
        void CreateGold()
        {
            if (createGoldDelay > 0)
            {
                createGoldDelay -= Time.deltaTime;
            }
            else
            {
                createGoldDelay = 0.1f;
                // The type is always Rotate here, so these coins use the six goldcoin frames.
                type = "Rotate";
                curNGodGoldEle = gameObject.AddGo("HomeGold").AddComponent<NGodGoldEle>();
                curNGodGoldEle.Initialize(type,
                    10,
                    new Vector3(Random.Range(-250f, 250f), Random.Range(420f, 460f), 5)
                    );
                curNGodGoldEle.ySpeed = Random.Range(-800f, -600f);
                curNGodGoldEle.transform.localScale = new Vector3(1, 1, 1) * Random.Range(0.5f, 1f);

                curNGodGoldEle = gameObject.AddGo("HomeGold").AddComponent<NGodGoldEle>();
                curNGodGoldEle.Initialize(type,
                    10,
                    new Vector3(Random.Range(-250f, 250f), Random.Range(420f, 460f), 5)
                    );
                curNGodGoldEle.ySpeed = Random.Range(-800f, -600f);
                curNGodGoldEle.transform.localScale = new Vector3(1, 1, 1) * Random.Range(0.5f, 1f);

                curNGodGoldEle = gameObject.AddGo("HomeGold").AddComponent<NGodGoldEle>();
                curNGodGoldEle.Initialize(type,
                    10,
                    new Vector3(Random.Range(-250f, 250f), Random.Range(420f, 460f), 5)
                    );
                curNGodGoldEle.ySpeed = Random.Range(-800f, -600f);
                curNGodGoldEle.transform.localScale = new Vector3(1, 1, 1) * Random.Range(0.5f, 1f);
            }
        }
        protected void Update()
        {
            CreateGold();
        }
    }
    public class NGodGoldEle : MonoBehaviour
    {
        private bool isDestroy = false;
        public float ySpeed;
        private List<Sprite> spriteList;
        protected void Start()
        {

        }
        private GameObject frameGo;
        private FrameEle frameEle;

        /// <summary>
        /// Any type other than Normal loads the six goldcoin frames, and Normal loads one sprite.
        /// The start position goes on frameGo, which Update moves, not on this object.
        /// </summary>
        public void Initialize(string type,int depth, Vector3 curPosition)
        {
            isDestroy = false; 
            spriteList = new List<Sprite>();
            if (type == "Normal")
            {
                spriteList.Add( Res.SpriteGet("MenuScreen", "jingbi"));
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
            frameEle.Initialize(depth, spriteList,true,false);
            frameEle.SpriteFrameDelayDefault = 0.01f;
        }
        protected void Update()
        {
            if (isDestroy)
            {
                return;
            }
            // Gravity adds -1100 to the speed each second. Starting from y 440 at speed -700, y =
            // 440 - 700t - 550t², which passes -400 after about 0.75 s.
            ySpeed += -1100f * Time.deltaTime;
            // The two-argument Vector3 sets z to 0, so the z of 5 given at spawn is dropped on the
            // first frame.
            frameGo.transform.localPosition = new Vector3(frameGo.transform.localPosition.x, frameGo.transform.localPosition.y + ySpeed * Time.deltaTime);
            if (frameGo.transform.localPosition.y < -400)
            {
                // The flag stops any further movement once destruction has been requested.
                isDestroy = true;
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }
    }
}
