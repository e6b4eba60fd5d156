/*
 * Places one numbered step marker on a winding route and lets callers switch it between a dark and
 * a lit sprite. Initialize clamps the level number and fills the shared static route table on the
 * first call made by any instance. It then moves the object to that level's point, picks a sprite
 * pair and adds one UI sprite showing the dark image. SetDark and SetLight only swap the picture
 * on that sprite, so both depend on Initialize having run first. Every instance reads the same
 * ROUTE_POINTS list, so the table is built once and reused.
 */
using System.Collections.Generic;
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    public class StepEle : MonoBehaviour
    {
        /// <summary>
        /// Local positions along the route, indexed by level minus one. The field is static, so
        /// every StepEle shares it and it outlives the instance that filled it.
        /// </summary>
        public static List<Vector2> ROUTE_POINTS = new List<Vector2>();

        /// <summary>
        /// Level number after clamping in Initialize, so it is at most 100 once Initialize returns.
        /// It selects both the route point and the sprite pair.
        /// </summary>
        public int LevelIndex;

        private UI2DSprite containerSprite;
        /// <summary>
        /// Image shown at first and by SetDark; Initialize sets it from the level's pair.
        /// </summary>
        private Sprite stepDarkSprite;
        /// <summary>
        /// Image shown by SetLight.
        /// </summary>
        private Sprite stepSprite;
        /// <summary>
        /// The single UI sprite this component adds to its GameObject. SetDark and SetLight replace
        /// its sprite2D rather than creating new sprites.
        /// </summary>
        private UI2DSprite step2DSprite;

        protected void Start()
        {
        }

        /// <summary>
        /// Sets up the step for a one-based level number. Example: Initialize(10) moves the object
        /// to ROUTE_POINTS[9] = (175, 208) and loads "10_1"/"10_2". Initialize(5) uses
        /// ROUTE_POINTS[4] = (13, 231) with the generic "btn_little_off"/"btn_little_on" pair.
        /// </summary>
        public void Initialize(int levelIndex)
        {
            LevelIndex = levelIndex;

            // Levels above 100 share the last slot: Initialize(150) stores 100, lands on
            // ROUTE_POINTS[99] = (51, 1504) and uses the "100" sprites. Nothing clamps from below,
            // so a level of 0 or less makes the index lookup further down throw
            // ArgumentOutOfRangeException.
            if (LevelIndex > 100)
            {
                LevelIndex = 100;
            }

            // One-time lazy fill: only a call that finds the list empty adds the points, and later
            // calls from any instance reuse them. Points are added in route order, so list
            // position N-1 holds the position of level N.
            if (ROUTE_POINTS.Count <= 0)
            {
                ROUTE_POINTS.Clear();

                // Level 1's point; from here the y values rise overall as the route swings left
                // and right.
                ROUTE_POINTS.Add(new Vector2(-131f, 149f));
                ROUTE_POINTS.Add(new Vector2(-88f, 195f));
                ROUTE_POINTS.Add(new Vector2(-65f, 232f));
                ROUTE_POINTS.Add(new Vector2(-25f, 248f));
                ROUTE_POINTS.Add(new Vector2(13f, 231f));
                ROUTE_POINTS.Add(new Vector2(31f, 195f));
                ROUTE_POINTS.Add(new Vector2(54f, 159f));
                ROUTE_POINTS.Add(new Vector2(93f, 138f));
                ROUTE_POINTS.Add(new Vector2(142f, 135f));
                ROUTE_POINTS.Add(new Vector2(175f, 208f));
                ROUTE_POINTS.Add(new Vector2(191f, 265f));
                ROUTE_POINTS.Add(new Vector2(176f, 309f));
                ROUTE_POINTS.Add(new Vector2(146f, 340f));
                ROUTE_POINTS.Add(new Vector2(100f, 340f));
                ROUTE_POINTS.Add(new Vector2(58f, 325f));
                ROUTE_POINTS.Add(new Vector2(16f, 306f));
                ROUTE_POINTS.Add(new Vector2(-35f, 297f));
                ROUTE_POINTS.Add(new Vector2(-87f, 305f));
                ROUTE_POINTS.Add(new Vector2(-126f, 327f));
                ROUTE_POINTS.Add(new Vector2(-164f, 379f));
                ROUTE_POINTS.Add(new Vector2(-132f, 437f));
                ROUTE_POINTS.Add(new Vector2(-91f, 452f));
                ROUTE_POINTS.Add(new Vector2(-53f, 432f));
                ROUTE_POINTS.Add(new Vector2(-39f, 395f));
                ROUTE_POINTS.Add(new Vector2(-4f, 369f));
                ROUTE_POINTS.Add(new Vector2(42f, 365f));
                ROUTE_POINTS.Add(new Vector2(83f, 382f));
                ROUTE_POINTS.Add(new Vector2(125f, 406f));
                ROUTE_POINTS.Add(new Vector2(158f, 443f));
                ROUTE_POINTS.Add(new Vector2(168f, 513f));
                ROUTE_POINTS.Add(new Vector2(166f, 576f));
                ROUTE_POINTS.Add(new Vector2(128f, 597f));
                ROUTE_POINTS.Add(new Vector2(84f, 583f));
                ROUTE_POINTS.Add(new Vector2(45f, 561f));
                ROUTE_POINTS.Add(new Vector2(7f, 539f));
                ROUTE_POINTS.Add(new Vector2(-39f, 519f));
                ROUTE_POINTS.Add(new Vector2(-91f, 510f));
                ROUTE_POINTS.Add(new Vector2(-139f, 520f));
                ROUTE_POINTS.Add(new Vector2(-170f, 554f));
                ROUTE_POINTS.Add(new Vector2(-175f, 621f));
                ROUTE_POINTS.Add(new Vector2(-194f, 679f));
                ROUTE_POINTS.Add(new Vector2(-178f, 725f));
                ROUTE_POINTS.Add(new Vector2(-135f, 743f));
                ROUTE_POINTS.Add(new Vector2(-87f, 740f));
                ROUTE_POINTS.Add(new Vector2(-47f, 719f));
                ROUTE_POINTS.Add(new Vector2(-19f, 685f));
                ROUTE_POINTS.Add(new Vector2(8f, 651f));
                ROUTE_POINTS.Add(new Vector2(54f, 637f));
                ROUTE_POINTS.Add(new Vector2(102f, 643f));
                ROUTE_POINTS.Add(new Vector2(159f, 708f));
                ROUTE_POINTS.Add(new Vector2(121f, 783f));
                ROUTE_POINTS.Add(new Vector2(77f, 798f));
                ROUTE_POINTS.Add(new Vector2(28f, 797f));
                ROUTE_POINTS.Add(new Vector2(-20f, 783f));
                ROUTE_POINTS.Add(new Vector2(-67f, 791f));
                ROUTE_POINTS.Add(new Vector2(-113f, 808f));
                ROUTE_POINTS.Add(new Vector2(-147f, 838f));
                ROUTE_POINTS.Add(new Vector2(-157f, 875f));
                ROUTE_POINTS.Add(new Vector2(-153f, 914f));
                ROUTE_POINTS.Add(new Vector2(-129f, 980f));
                ROUTE_POINTS.Add(new Vector2(-68f, 995f));
                ROUTE_POINTS.Add(new Vector2(-33f, 970f));
                ROUTE_POINTS.Add(new Vector2(-28f, 928f));
                ROUTE_POINTS.Add(new Vector2(-1f, 893f));
                ROUTE_POINTS.Add(new Vector2(44f, 881f));
                ROUTE_POINTS.Add(new Vector2(88f, 896f));
                ROUTE_POINTS.Add(new Vector2(123f, 926f));
                ROUTE_POINTS.Add(new Vector2(153f, 961f));
                ROUTE_POINTS.Add(new Vector2(168f, 1003f));
                ROUTE_POINTS.Add(new Vector2(165f, 1082f));
                ROUTE_POINTS.Add(new Vector2(119f, 1122f));
                ROUTE_POINTS.Add(new Vector2(78f, 1123f));
                ROUTE_POINTS.Add(new Vector2(51f, 1088f));
                ROUTE_POINTS.Add(new Vector2(66f, 1050f));
                ROUTE_POINTS.Add(new Vector2(48f, 1010f));
                ROUTE_POINTS.Add(new Vector2(2f, 1006f));
                ROUTE_POINTS.Add(new Vector2(-34f, 1034f));
                ROUTE_POINTS.Add(new Vector2(-65f, 1068f));
                ROUTE_POINTS.Add(new Vector2(-85f, 1103f));
                ROUTE_POINTS.Add(new Vector2(-111f, 1162f));
                ROUTE_POINTS.Add(new Vector2(-87f, 1222f));
                ROUTE_POINTS.Add(new Vector2(-49f, 1232f));
                ROUTE_POINTS.Add(new Vector2(-12f, 1212f));
                ROUTE_POINTS.Add(new Vector2(21f, 1185f));
                ROUTE_POINTS.Add(new Vector2(62f, 1179f));
                ROUTE_POINTS.Add(new Vector2(99f, 1197f));
                ROUTE_POINTS.Add(new Vector2(129f, 1231f));
                ROUTE_POINTS.Add(new Vector2(126f, 1275f));
                ROUTE_POINTS.Add(new Vector2(91f, 1304f));
                ROUTE_POINTS.Add(new Vector2(113f, 1359f));
                ROUTE_POINTS.Add(new Vector2(52f, 1371f));
                ROUTE_POINTS.Add(new Vector2(24f, 1342f));
                ROUTE_POINTS.Add(new Vector2(-4f, 1312f));
                ROUTE_POINTS.Add(new Vector2(-41f, 1289f));
                ROUTE_POINTS.Add(new Vector2(-79f, 1297f));
                ROUTE_POINTS.Add(new Vector2(-98f, 1335f));
                ROUTE_POINTS.Add(new Vector2(-75f, 1374f));
                ROUTE_POINTS.Add(new Vector2(-41f, 1403f));
                ROUTE_POINTS.Add(new Vector2(-2f, 1435f));
                ROUTE_POINTS.Add(new Vector2(51f, 1504f));
                ROUTE_POINTS.Add(new Vector2(33f, 1581f));
                ROUTE_POINTS.Add(new Vector2(18f, 1625f));
                ROUTE_POINTS.Add(new Vector2(-28f, 1662f));
                ROUTE_POINTS.Add(new Vector2(-79f, 1670f));
                ROUTE_POINTS.Add(new Vector2(-122f, 1703f));
                ROUTE_POINTS.Add(new Vector2(-157f, 1755f));
            }

            // Sets the position relative to the parent, so the table's coordinates are in the
            // parent's space. The minus one turns the one-based level into a list index.
            this.transform.localPosition = ROUTE_POINTS[LevelIndex - 1];

            // Level 1 and each multiple of 10 up to 100 have their own pair in the "StepScreen"
            // set, "<level>_1" dark and "<level>_2" lit. Every other level falls to the default
            // generic pair.
            switch (LevelIndex)
            {
                case 1:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "1_1");
                    stepSprite = Res.SpriteGet("StepScreen", "1_2");
                    break;
                case 10:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "10_1");
                    stepSprite = Res.SpriteGet("StepScreen", "10_2");
                    break;
                case 20:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "20_1");
                    stepSprite = Res.SpriteGet("StepScreen", "20_2");
                    break;
                case 30:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "30_1");
                    stepSprite = Res.SpriteGet("StepScreen", "30_2");
                    break;
                case 40:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "40_1");
                    stepSprite = Res.SpriteGet("StepScreen", "40_2");
                    break;
                case 50:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "50_1");
                    stepSprite = Res.SpriteGet("StepScreen", "50_2");
                    break;
                case 60:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "60_1");
                    stepSprite = Res.SpriteGet("StepScreen", "60_2");
                    break;
                case 70:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "70_1");
                    stepSprite = Res.SpriteGet("StepScreen", "70_2");
                    break;
                case 80:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "80_1");
                    stepSprite = Res.SpriteGet("StepScreen", "80_2");
                    break;
                case 90:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "90_1");
                    stepSprite = Res.SpriteGet("StepScreen", "90_2");
                    break;
                case 100:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "100_1");
                    stepSprite = Res.SpriteGet("StepScreen", "100_2");
                    break;
                default:
                    stepDarkSprite = Res.SpriteGet("StepScreen", "btn_little_off");
                    stepSprite = Res.SpriteGet("StepScreen", "btn_little_on");
                    break;
            }

            // Adds the visible sprite at depth 20 with the dark image, so every step starts unlit
            // until SetLight is called.
            step2DSprite = this.gameObject.AddUISprite("step2DSprite", stepDarkSprite, 20, new Vector2(0, 0));
        }

        public void Intial()
        {
        }

        /// <summary>
        /// Shows the dark image again. It throws NullReferenceException if Initialize has not run,
        /// since step2DSprite is only assigned there.
        /// </summary>
        public void SetDark()
        {
            step2DSprite.sprite2D = stepDarkSprite;
        }

        /// <summary>
        /// Shows the lit image from the level's pair; like SetDark, it needs Initialize to have
        /// run.
        /// </summary>
        public void SetLight()
        {
            step2DSprite.sprite2D = stepSprite;
        }

        protected void Update()
        {
        }
    }
}
