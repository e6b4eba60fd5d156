/*
 * Builds a settings popup that slides in from above, with toggle buttons for the music, sound,
 * IsWaSound and particle flags kept on CommonSetting, plus buttons that open the help popup, open
 * an external page or close the popup. The first read of Instance creates the popup object, and
 * later reads reuse it. Each toggle handler flips its flag and then calls the matching refresh
 * method, which shows the on or off sprite. The music refresh also starts or stops the background
 * music on GameRoot. Closing plays a slide-out tween and calls the base Close only when that tween
 * finishes.
 */
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Popup;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Component.Page
{
    public class SettingPop : Pop
    {
        /// <summary>
        /// Because this is a Unity component, the null check in Instance also treats a destroyed
        /// popup as null, so a new one is built after destruction.
        /// </summary>
        private static SettingPop _instance;

        /// <summary>
        /// Only the y value (41) is used, as the resting height that Show's bounce settles on.
        /// </summary>
        private Vector3 bgPosition;
        private UI2DSprite bg;
        private UI2DSprite bgLL;
        private UI2DSprite bgLR;
        private ButtonEle btnMusic;
        private ButtonEle btnSound;
        private ButtonEle btnVibrate;
        private ButtonEle btnParticle;
        private ButtonEle btnMore;
        private ButtonEle btnHelp;

        public static SettingPop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                // Adds a "SettingPop" GameObject under the first UIRoot and attaches this
                // component. Initialize runs once per created instance, so the UI is never built
                // twice on the same object.
                _instance = UIRoot.list[0].gameObject.AddGo("SettingPop", "POP").AddComponent<SettingPop>();
                _instance.Initialize();

                return _instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // Sized to the UIRoot's manual width and height so the 70% black tint covers the whole
            // design screen behind the panel.
            var mask = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0, 0), new Vector4(2, 2, 2, 2),
                new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            mask.color = new Color(0, 0, 0, 0.7f);


            bgPosition = new Vector3(0, 41, 0);
            // Starts at y 700, the same off-screen height that Show resets to and Close slides
            // back to.
            bg = gameObject.AddUISprite("bg", "Background", "bg_setting", 1, new Vector3(0, 700, 0));


            bgLL = bg.gameObject.AddUISprite("bgLL", "TRoot", "white10_10", 2, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(10, 400));
            bgLL.pivot = UIWidget.Pivot.Bottom;
            bgLL.transform.localScale = new Vector3(0.2f, 1, 1);
            bgLL.transform.localPosition = new Vector3(-142, 238, 0);


            bgLR = bg.gameObject.AddUISprite("bgLR", "TRoot", "white10_10", 2, new Vector2(0, 0), new Vector4(2, 2, 2, 2), new Vector2(10, 400));
            bgLR.pivot = UIWidget.Pivot.Bottom;
            bgLR.transform.localScale = new Vector3(0.2f, 1, 1);
            bgLR.transform.localPosition = new Vector3(134, 238, 0);

            btnMusic = bg.gameObject.AddGo("btnMusic").AddComponent<ButtonEle>();
            btnMusic.Initialize(2, new Vector2(-66, 64),
                Res.SpriteGet("PauseScreen", "btn_music"));
            btnMusic.OnRelease += OnMusicRelease;
            // Refreshing right away makes the sprite match the stored flag. For music this also
            // starts or stops the background track when the popup is first built.
            BtnMusicRefresh();

            btnSound = bg.gameObject.AddGo("btnSound").AddComponent<ButtonEle>();
            btnSound.Initialize(2, new Vector2(-66, -28),
                Res.SpriteGet("PauseScreen", "btn_sound"));
            btnSound.OnRelease += OnSoundRelease;
            BtnSoundRefresh();

            btnVibrate = bg.gameObject.AddGo("btnVibrate").AddComponent<ButtonEle>();
            btnVibrate.Initialize(2, new Vector2(-66, -120),
                Res.SpriteGet("PauseScreen", "btn_vibrate"));
            btnVibrate.OnRelease += OnVibrateRelease;
            BtnVibrateRefresh();

            btnParticle = bg.gameObject.AddGo("btnParticle").AddComponent<ButtonEle>();
            btnParticle.Initialize(2, new Vector2(66, 64),
                Res.SpriteGet("PauseScreen", "btn_effect"));
            btnParticle.OnRelease += OnParticleRelease;
            BtnParticleRefresh();

            btnMore = bg.gameObject.AddGo("btnMore").AddComponent<ButtonEle>();
            btnMore.Initialize(2, new Vector2(66, -28),
                Res.SpriteGet("Setting", "btn_feature"), Res.SpriteGet("Setting", "btn_feature_off"), null, true);
            btnMore.OnRelease += OnMoreRelease;

            btnHelp = bg.gameObject.AddGo("btnHelp").AddComponent<ButtonEle>();
            btnHelp.Initialize(2, new Vector2(66, -120),
                Res.SpriteGet("Setting", "btn_help"), Res.SpriteGet("Setting", "btn_help_on"), null, true);
            btnHelp.OnRelease += OnHelpRelease;
           
            // Kept only as a local: the OnRelease subscription is the only link this class needs
            // to it.
            var btnClose = bg.gameObject.AddGo("btqnMenu").AddComponent<ButtonEle>();
            btnClose.Initialize(2, new Vector2(119.6f, -209.4f),
                Res.SpriteGet("Setting", "btn_close"), Res.SpriteGet("Setting", "btn_close_off"));
            btnClose.OnRelease += OnCloseRelease;
        }

        public override void Show(bool autoClose)
        {
            base.Show(autoClose);

            // Resets to the off-screen start so every Show animates from the same place, even if
            // an earlier close tween moved the panel.
            bg.transform.localPosition = new Vector3(0, 700, 0);

            // The delays chain three 0.2 s tweens. Over 0 to 0.2 s the panel drops to 41 - 80 =
            // -39. Over 0.2 to 0.4 s it rises to 51. Over 0.4 to 0.6 s it settles at 41, giving an
            // overshoot and bounce.
            bg.transform.DOLocalMoveY(bgPosition.y - 80, 0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y + 10, 0.2f).SetDelay(0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay(0.4f);
        }

        public override void Close()
        {
            // base.Close is deferred to CloseComplete, so the popup stays open while the panel
            // slides up to 700 over 0.2 s.
            bg.transform.DOLocalMoveY(700, 0.2f).OnComplete(CloseComplete);
           
        }

        public void CloseComplete()
        {
            base.Close();
        }

        private void OnHelpRelease(GameObject go)
        {
            HelpPop.Instance.Show(false);
        }

        private void OnMusicRelease(GameObject go)
        {
            // Resets the pressed button's scale to 1 before its sprite is swapped.
            go.transform.localScale = new Vector3(1, 1, 1);

            CommonSetting.Instance.IsMusic = !CommonSetting.Instance.IsMusic;

            BtnMusicRefresh();
        }


        private void BtnMusicRefresh()
        {
            if (CommonSetting.Instance.IsMusic)
            {
                btnMusic.Sprite = Res.SpriteGet("PauseScreen", "btn_music");
                // Play is called only when nothing is playing, because AudioSource.Play would
                // restart a track that is already running.
                if (!GameRoot.Instance.BgMusic.isPlaying)
                {
                    GameRoot.Instance.BgMusic.Play();   
                }                
            }
            else
            {
                btnMusic.Sprite = Res.SpriteGet("PauseScreen", "btn_music_off");

                GameRoot.Instance.BgMusic.Stop();
            }
        }

        private void OnSoundRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1, 1, 1);

            CommonSetting.Instance.IsSound = !CommonSetting.Instance.IsSound;

            BtnSoundRefresh();
        }

        private void BtnSoundRefresh()
        {
            if (CommonSetting.Instance.IsSound)
            {
                btnSound.Sprite = Res.SpriteGet("PauseScreen", "btn_sound");
            }
            else
            {
                btnSound.Sprite = Res.SpriteGet("PauseScreen", "btn_sound_off");

            }
        }

        private void OnVibrateRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1, 1, 1);
            // Each toggle uses the same pattern: flip the flag, then refresh so the sprite follows
            // the new value.
            CommonSetting.Instance.IsWaSound = !CommonSetting.Instance.IsWaSound;
            BtnVibrateRefresh();
        }

        private void BtnVibrateRefresh()
        {
            if (CommonSetting.Instance.IsWaSound)
            {
                btnVibrate.Sprite = Res.SpriteGet("PauseScreen", "btn_vibrate");
            }
            else
            {
                btnVibrate.Sprite = Res.SpriteGet("PauseScreen", "btn_vibrate_off");

            }
        }

        private void OnParticleRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1, 1, 1);
            CommonSetting.Instance.IsParticle = !CommonSetting.Instance.IsParticle;
            BtnParticleRefresh();
        }

        private void BtnParticleRefresh()
        {
            if (CommonSetting.Instance.IsParticle)
            {
                btnParticle.Sprite = Res.SpriteGet("PauseScreen", "btn_effect");
            }
            else
            {
                btnParticle.Sprite = Res.SpriteGet("PauseScreen", "btn_effect_off");
            }

        }

        private void OnMoreRelease(GameObject go)
        {
            // Opens the page outside the game through Unity's Application.OpenURL.
            Application.OpenURL("http://www.studio.example/moregames/index.html");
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
            // Escape is checked every frame while the component is enabled, and it closes the
            // popup the same way the close button does.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseRelease(null);
            }
        }
    }
}
