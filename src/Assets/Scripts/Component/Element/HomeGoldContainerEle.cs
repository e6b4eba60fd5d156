/*
 * Spawns falling coins: every 0.3 s it adds a child HomeGoldEle at depth 10. Each coin starts at a
 * random x in [-250, 250], y in [450, 700] and z 5. About one in five is "Rotate", the rest
 * "Normal". Initialize does nothing. createGoldDelay starts at 0, so the first coin appears on the
 * first frame.
 */
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class HomeGoldContainerEle : MonoBehaviour
    {
        public float createGoldDelay;

        private HomeGoldEle curHomeGoldEle;

        private string type = "Normal";

        protected void Start()
        {


        }

        public void Initialize()
        {


        }

        private void CreateGold()
        {
            if (createGoldDelay > 0)
            {
                createGoldDelay -= Time.deltaTime;
            }
            else
            {
                createGoldDelay = 0.3f;

                //生成金币

                type = "Normal"; //生成的类型

                // Integer Range excludes its upper bound, giving 0–4; only 4 passes, a 20% chance.
                if (UnityEngine.Random.Range(0, 5) > 3)
                {
                    type = "Rotate";
                }

                curHomeGoldEle = gameObject.AddGo("HomeGold").AddComponent<HomeGoldEle>();

                curHomeGoldEle.Initialize(type, 10, new Vector3(UnityEngine.Random.Range(-250f, 250f), UnityEngine.Random.Range(450f, 700f), 5));

            }
        }

        // Update is called once per frame
        protected void Update()
        {
            CreateGold();
        }
    }
}
