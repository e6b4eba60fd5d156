/*
 * Shows a four-page help popup. The popup is built once, through a lazily created singleton that
 * calls Initialize. Initialize creates the page background, the text labels for every page and
 * three buttons. Show always starts on the first page. HelpIndexRefresh redraws the popup from
 * curIndex: it swaps the background, shows only the current page's labels and turns an arrow into
 * a menu button at either end. The arrow handlers step curIndex, or close the popup when there is
 * no page in that direction. The Escape key closes it from any page.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using Soomla.Profile;
using Assets.Scripts.Component.Popup;

namespace Assets.Scripts.Component.Page
{
    /// <summary>
    /// 帮助界面
    /// </summary>
    public class HelpPop : Pop
    {
        /// <summary>
        /// The one shared instance, filled on the first read of Instance and returned on every
        /// later read.
        /// </summary>
        private static HelpPop _instance;

        /// <summary>
        /// Index of the page being shown, 0 to 3. Show resets it to 0, and the arrow handlers keep
        /// it inside that range.
        /// </summary>
        private int curIndex;
        private int maxIndex;

        /// <summary>
        /// One background per page, in page order, so bgSpriteList[curIndex] is the current page's
        /// image.
        /// </summary>
        private List<Sprite> bgSpriteList;
        private UI2DSprite bg;

        private UI2DSprite bgTitle;
        private UILabel help_0_1;
        private UILabel help_0_2;
        private UILabel help_1_1;
        private UILabel help_1_2;
        private UILabel help_2_1;
        private UILabel help_3_1;

        /// <summary>
        /// The menu sprites replace the arrow sprites at the first and last page, where pressing
        /// that arrow closes the popup instead of turning the page.
        /// </summary>
        private Sprite sprite_menu, sprite_menu_on, sprite_left, sprite_left_on, sprite_right, sprite_right_on;

        private ButtonEle btnMail;
        private ButtonEle btnLeft;
        private ButtonEle btnRight;

        public HelpPop()
        {

        }

        public static HelpPop Instance
        {
            // The first read creates a GameObject under the first UIRoot, adds this component and
            // runs Initialize once. It needs UIRoot.list to hold at least one root.
            get
            {
                if (_instance != null)
                    return _instance;

                _instance = UIRoot.list[0].gameObject.AddGo("HelpPop", "POP").AddComponent<HelpPop>();
                _instance.Initialize();

                return _instance;
            }
        }


        /// <summary>
        /// Builds every widget once. All labels start active, and the first Show call hides the
        /// ones that belong to other pages.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.curIndex = 0;
            this.maxIndex = 3;

            bgSpriteList = new List<Sprite>();
            // The order of these Add calls sets the page numbers: help1 is page 0 and help4 is
            // page 3.
            bgSpriteList.Add(Res.SpriteGet("Background", "help1"));
            bgSpriteList.Add(Res.SpriteGet("Background", "help2"));
            bgSpriteList.Add(Res.SpriteGet("Background", "help3"));
            bgSpriteList.Add(Res.SpriteGet("Background", "help4"));

            // Starts on help1, page 0's image. HelpIndexRefresh replaces it from bgSpriteList
            // afterwards.
            this.bg = gameObject.AddUISprite("bg", "Background", "help1", 0, new Vector2(0, 0));

            bgTitle = bg.gameObject.AddUISprite("bgTitle", "HelpScreen", "bg_help", 1, new Vector2(0, 326));

            // The labels are children of bg, so they move with the background. Each one is shown
            // or hidden by the page check in HelpIndexRefresh that names it.
            help_0_1 = bg.gameObject.AddTTLabel("help_0_1", Res.Arial, 31, new Vector2(-200, 221));
            help_0_1.spacingY = 2;
            help_0_1.color = new Color(1, 1, 1);
            help_0_1.fontStyle = FontStyle.Bold;
            help_0_1.text = "Pop two or more Roundies\r\nwith the same color to get\r\npoints.";

            help_0_2 = bg.gameObject.AddTTLabel("help_0_2", Res.Arial, 31, new Vector2(-210, -64.9f));
            help_0_2.spacingY = 2;
            help_0_2.color = new Color(1, 1, 1);
            help_0_2.fontStyle = FontStyle.Bold;
            help_0_2.text = "The more Roundies popped\r\nat the same time,the more\r\nbonus points you will get.";


            help_1_1 = bg.gameObject.AddTTLabel("help_1_1", Res.Arial, 31, new Vector2(-200, 220));
            help_1_1.spacingY = 2;
            help_1_1.color = new Color(1, 1, 1);
            help_1_1.fontStyle = FontStyle.Bold;
            help_1_1.text = "Earn extra bonus if you\r\nhave less than 10 Roundies\r\nleft at the end.The less\r\nRoundy,the more points.";

            help_1_2 = bg.gameObject.AddTTLabel("help_1_2", Res.Arial, 31, new Vector2(-210, -89));
            help_1_2.spacingY = 2;
            help_1_2.color = new Color(1, 1, 1);
            help_1_2.fontStyle = FontStyle.Bold;
            help_1_2.text = "Undo:Undo the last pop,\r\nneed coins.";


            help_2_1 = bg.gameObject.AddTTLabel("help_2_1", Res.Arial, 31, new Vector2(-200, -101));
            help_2_1.spacingY = 2;
            help_2_1.color = new Color(1, 1, 1);
            help_2_1.fontStyle = FontStyle.Bold;
            help_2_1.text = "Tap the bomb to change it\r\nto red color state.Then\r\nselect one Roundy in any\r\nplace to clear it.\r\nNeed coins.";

            help_3_1 = bg.gameObject.AddTTLabel("help_3_1", Res.Arial, 31, new Vector2(-200, 220));
            help_3_1.spacingY = 2;
            help_3_1.color = new Color(1, 1, 1);
            help_3_1.fontStyle = FontStyle.Bold;
            help_3_1.text = "Save me:Replay current\r\nlevel,need coins.";

            // The contact button shares the title area with bgTitle and is scaled to 80% in x and
            // y.
            btnMail = bg.gameObject.AddGo("btnMail", string.Empty).AddComponent<ButtonEle>();
            btnMail.Initialize(2, new Vector2(177, 342), Res.SpriteGet("HelpScreen", "btn_contactus"), Res.SpriteGet("HelpScreen", "btn_contactus_on"), null, true);
            btnMail.OnRelease += OnMailRelease;
            btnMail.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);

            sprite_menu = Res.SpriteGet("HelpScreen", "btn_menu");
            sprite_menu_on = Res.SpriteGet("HelpScreen", "btn_menu_on");
            sprite_left = Res.SpriteGet("HelpScreen", "previous");
            sprite_left_on = Res.SpriteGet("HelpScreen", "previous_on");
            sprite_right = Res.SpriteGet("HelpScreen", "next");
            sprite_right_on = Res.SpriteGet("HelpScreen", "next_on");

            btnLeft = bg.gameObject.AddGo("btnLeft", string.Empty).AddComponent<ButtonEle>();
            // The left button starts with the menu sprites because the popup opens on page 0,
            // where left means close.
            btnLeft.Initialize(2, new Vector2(-193, -279), sprite_menu, sprite_menu_on, null, true);
            btnLeft.OnRelease += OnLeftRelease;

            btnRight = bg.gameObject.AddGo("btnRight", string.Empty).AddComponent<ButtonEle>();
            btnRight.Initialize(2, new Vector2(193, -279), sprite_right, sprite_right_on, null, true);
            btnRight.OnRelease += OnRightRelease;
        }

        /// <summary>
        /// Resetting curIndex on every Show makes a reopened popup start at page 0, wherever it was
        /// last closed.
        /// </summary>
        public override void Show(bool dispaly)
        {
            base.Show(dispaly);

            this.curIndex = 0;
            HelpIndexRefresh();
        }

        public override void Close()
        {
            base.Close();
        }

        private void OnMailRelease(GameObject go)
        {

            // The subject joins the OS description and the device identifier, each with its spaces
            // turned into dots, then an empty field and GameConfig.Version. For example, "Android
            // OS 9" becomes "Android.OS.9".
            var subject = string.Format("AERoundyPop.{0}.support:{1}-{2}-{3}",
                 SystemInfo.operatingSystem.Replace(" ", "."),  //操作系统
                    SystemInfo.deviceUniqueIdentifier.Replace(" ", "."), string.Empty, GameConfig.Version);
            // Opens the platform mail handler with that subject and an empty body.
            Application.OpenURL(string.Format("mailto:support@mail.example?subject={0}&body={1}", subject, (string.Empty)));
        }

        private void HelpIndexRefresh()
        {
            // An index outside 0 to 3 leaves the popup unchanged, which keeps the bgSpriteList
            // lookup below in range.
            if (curIndex < 0 || curIndex > 3)
                return;

            this.bg.sprite2D = bgSpriteList[curIndex];

            // Each page's labels are active only when curIndex equals that page. Every other
            // page's labels are turned off, so only one page's text is visible at a time.
            if (curIndex == 0)
            {
                help_0_1.gameObject.SetActive(true);
                help_0_2.gameObject.SetActive(true);

            }
            else
            {
                help_0_1.gameObject.SetActive(false);
                help_0_2.gameObject.SetActive(false);
            }

            if (curIndex == 1)
            {
                help_1_1.gameObject.SetActive(true);
                help_1_2.gameObject.SetActive(true);
            }
            else
            {
                help_1_1.gameObject.SetActive(false);
                help_1_2.gameObject.SetActive(false);
            }

            if (curIndex == 2)
            {
                help_2_1.gameObject.SetActive(true);
            }
            else
            {
                help_2_1.gameObject.SetActive(false);
            }
            if (curIndex == 3)
            {
                help_3_1.gameObject.SetActive(true);
            }
            else
            {
                help_3_1.gameObject.SetActive(false);
            }

            // On page 0 the left button shows the menu sprites, matching OnLeftRelease, which
            // closes the popup there.
            if (curIndex <= 0)
            {
                btnLeft.Sprite = sprite_menu;
                btnLeft.PressSprite = sprite_menu_on;
            }
            else
            {
                btnLeft.Sprite = sprite_left;
                btnLeft.PressSprite = sprite_left_on;
            }
            // On page 3 the right button shows the menu sprites, matching OnRightRelease, which
            // closes the popup there.
            if (curIndex >= 3)
            {
                btnRight.Sprite = sprite_menu;
                btnRight.PressSprite = sprite_menu_on;
            }
            else
            {
                btnRight.Sprite = sprite_right;
                btnRight.PressSprite = sprite_right_on;
            }
        }

        private void OnLeftRelease(GameObject go)
        {
            // From page 0 the left button closes the popup. Otherwise it steps back one page, for
            // example from 2 to 1, and then redraws.
            if (curIndex <= 0)
            {
                Close();
                return;
            }

            curIndex--;

            HelpIndexRefresh();
        }


        private void OnRightRelease(GameObject go)
        {
            // From page 3 the right button closes the popup. Otherwise it steps forward one page,
            // for example from 1 to 2, and then redraws.
            if (curIndex >= 3)
            {
                Close();
                return;
            }

            curIndex++;

            HelpIndexRefresh();
        }

        private void OnCloseRelease(GameObject go)
        {
            Close();
        }

        private void OnBackRelease(GameObject go)
        {
            OnCloseRelease(null);
        }

        protected override void Update()
        {
            base.Update();

            // Escape closes the popup from any page. The next Show still starts at page 0.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseRelease(null);
            }
        }
    }
}
