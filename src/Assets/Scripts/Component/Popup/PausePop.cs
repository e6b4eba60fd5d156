/*
 * Pause menu that drops in from the top, with continue, replay and menu buttons plus four setting
 * toggles. Show drops the panel to rest, clears IsReplay and disables the current game page. Close
 * slides the panel up, and CloseComplete kills its tweens, does the base close, re-enables the
 * page and runs ReplayAction only when IsReplay is set. Replay needs confirmation: ReStartPop
 * receives Replay as its OkAction, and Replay sets the flag and closes. Each toggle flips a
 * CommonSetting flag and swaps its sprite. Music also starts or stops GameRoot's BgMusic.
 */
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Page;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.Component.Popup
{
    public class PausePop : Pop
    {
        private static PausePop _instance;

        private Vector3 bgPosition;

        private UI2DSprite bg;

        private UI2DSprite bgLL;

        private UI2DSprite bgLR;

        private ButtonEle btnContinue;

        /// <summary>
        /// Set only by Replay; it decides in CloseComplete whether ReplayAction runs. Show clears
        /// it.
        /// </summary>
        public bool IsReplay;

        /// <summary>
        /// Run after the slide-out when the replay was confirmed.
        /// </summary>
        public Action ReplayAction;

        private ButtonEle btnReplay;

        private ButtonEle btnMenu;

        private ButtonEle btnMusic;

        private ButtonEle btnSound;

        private ButtonEle btnVibrate;

        private ButtonEle btnParticle;

        public PausePop()
        {

        }

        public static PausePop Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = UIRoot.list[0].gameObject.AddGo("PausePop", "POP").AddComponent<PausePop>();
                _instance.Initialize();
                return _instance;
            }
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            var bgMask = this.gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(UIRoot.list[0].manualWidth, UIRoot.list[0].manualHeight));
            bgMask.color = new Color(0f, 0f, 0f, 0.7f);

            bgPosition = new Vector3(0f, 9f, 0f);
            // Created at y 700, off the top; bgPosition holds its resting y of 9.
            bg = this.gameObject.AddUISprite("bg", "Background", "bg_pause", 1, new Vector3(0f, 700f, 0f));

            // Thin bars 10x400 with a bottom pivot, 2 units wide after the 0.2 x-scale; this one
            // sits at (-164.1, 278.2) and the right bar at (160.6, 279.2).
            bgLL = bg.gameObject.AddUISprite("bgLL", "TRoot", "white10_10", 2, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(10f, 400f));
            bgLL.pivot = UIWidget.Pivot.Bottom;
            bgLL.transform.localScale = new Vector3(0.2f, 1f, 1f);
            bgLL.transform.localPosition = new Vector3(-164.1f, 278.2f, 0f);

            bgLR = bg.gameObject.AddUISprite("bgLR", "TRoot", "white10_10", 2, new Vector2(0f, 0f), new Vector4(2f, 2f, 2f, 2f), new Vector2(10f, 400f));
            bgLR.pivot = UIWidget.Pivot.Bottom;
            bgLR.transform.localScale = new Vector3(0.2f, 1f, 1f);
            bgLR.transform.localPosition = new Vector3(160.6f, 279.2f, 0f);

            // The main buttons form a column at y 149, 22 and -106, each with a normal and a
            // pressed sprite.
            btnContinue = bg.gameObject.AddGo("btnContinue", string.Empty).AddComponent<ButtonEle>();
            btnContinue.Initialize(2, new Vector2(0f, 149f), Res.SpriteGet("PauseScreen", "btn_start"), Res.SpriteGet("PauseScreen", "btn_start_on"), null, true);
            btnContinue.OnRelease += OnContinueRelease;

            btnReplay = bg.gameObject.AddGo("btnReplay", string.Empty).AddComponent<ButtonEle>();
            btnReplay.Initialize(2, new Vector2(0f, 22f), Res.SpriteGet("PauseScreen", "btn_newgame"), Res.SpriteGet("PauseScreen", "btn_newgame_on"), null, true);
            btnReplay.OnRelease += OnReplayRelease;

            btnMenu = bg.gameObject.AddGo("btnMenu", string.Empty).AddComponent<ButtonEle>();
            btnMenu.Initialize(2, new Vector2(0f, -106f), Res.SpriteGet("PauseScreen", "btn_menu"), Res.SpriteGet("PauseScreen", "btn_menu_on"), null, true);
            btnMenu.OnRelease += OnMenuRelease;

            // The toggles form a row at y -228, at x -133, -44, 43 and 129, and pass no second
            // sprite, because their sprite is swapped by the refresh methods.
            btnMusic = bg.gameObject.AddGo("btnMusic", string.Empty).AddComponent<ButtonEle>();
            btnMusic.Initialize(2, new Vector2(-133f, -228f), Res.SpriteGet("PauseScreen", "btn_music"), null, null, false);
            btnMusic.OnRelease += OnMusicRelease;
            // Each refresh runs right after its button is created, so the sprite matches the
            // stored setting from the start. For music this also starts or stops BgMusic.
            BtnMusicRefresh();

            btnSound = bg.gameObject.AddGo("btnSound", string.Empty).AddComponent<ButtonEle>();
            btnSound.Initialize(2, new Vector2(-44f, -228f), Res.SpriteGet("PauseScreen", "btn_sound"), null, null, false);
            btnSound.OnRelease += OnSoundRelease;
            BtnSoundRefresh();

            btnVibrate = bg.gameObject.AddGo("btnVibrate", string.Empty).AddComponent<ButtonEle>();
            btnVibrate.Initialize(2, new Vector2(43f, -228f), Res.SpriteGet("PauseScreen", "btn_vibrate"), null, null, false);
            btnVibrate.OnRelease += OnVibrateRelease;
            BtnVibrateRefresh();

            btnParticle = bg.gameObject.AddGo("btnParticle", string.Empty).AddComponent<ButtonEle>();
            btnParticle.Initialize(2, new Vector2(129f, -228f), Res.SpriteGet("PauseScreen", "btn_effect"), null, null, false);
            btnParticle.OnRelease += OnParticleRelease;
            BtnParticleRefresh();
        }

        public override void Show(bool autoClose)
        {
            base.Show(autoClose);

            bg.transform.localPosition = new Vector3(0f, 700f, 0f);
            // Three 0.2 s moves chained by delays: down to -71, up to 19, then resting at 9 after
            // 0.6 s. Unlike LevelPop, nothing is called when they finish.
            bg.transform.DOLocalMoveY(bgPosition.y - 80f, 0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y + 10f, 0.2f).SetDelay(0.2f);
            bg.transform.DOLocalMoveY(bgPosition.y, 0.2f).SetDelay(0.4f);

            IsReplay = false;

            // The game page is disabled while paused, and CloseComplete turns it back on.
            if (BaseGamePage.Current != null)
            {
                BaseGamePage.Current.enabled = false;
            }
        }

        public override void Close()
        {
            // Slides back up off screen; the base close and the callbacks wait for CloseComplete.
            bg.transform.DOLocalMoveY(700f, 0.2f).OnComplete(CloseComplete);
        }

        public void CloseComplete()
        {
            // Stops any move still running on the panel, such as part of the drop-in when the menu
            // is closed quickly, before the popup is hidden.
            bg.transform.DOKill();
            base.Close();

            if (BaseGamePage.Current != null)
            {
                BaseGamePage.Current.enabled = true;
            }

            // ReplayAction runs only on the confirmed replay path; continue and Escape leave
            // IsReplay false.
            if (IsReplay)
            {
                if (ReplayAction != null)
                {
                    ReplayAction();
                }
            }
        }

        private void OnContinueRelease(GameObject go)
        {
            IsReplay = false;
            this.Close();
        }

        private void OnReplayRelease(GameObject go)
        {
            // The pause menu stays open underneath. ReStartPop is shown with autoClose false, so
            // it stacks above, and its OkAction is overwritten with Replay on every press.
            IsReplay = false;
            ReStartPop.Instance.OkAction = Replay;
            ReStartPop.Instance.Show(false);
     

        }

        private void Replay()
        {
            // Replay sets the flag before Close so that CloseComplete, after the slide-out, runs
            // ReplayAction.
            IsReplay = true;
            this.Close();
        }

        private void OnMenuRelease(GameObject go)
        {
            // base.Close hides the menu immediately and bypasses CloseComplete. The game page is
            // therefore left disabled and ReplayAction does not run before HomePage is shown.
            base.Close();
            HomePage.Instance.Show(true);
        }



        private void OnMusicRelease(GameObject go)
        {
            // Sets the released object's scale back to 1 before the setting flips and the sprite
            // is swapped.
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            CommonSetting.Instance.IsMusic = !CommonSetting.Instance.IsMusic;
            BtnMusicRefresh();
        }

        private void BtnMusicRefresh()
        {
            if (CommonSetting.Instance.IsMusic)
            {
                this.btnMusic.Sprite = Res.SpriteGet("PauseScreen", "btn_music");
                // Play is called only when the music is stopped, so switching music on does not
                // restart a track that is already playing.
                if (GameRoot.Instance.BgMusic.isPlaying == false)
                {
                    GameRoot.Instance.BgMusic.Play();
                }
            }
            else
            {
                this.btnMusic.Sprite = Res.SpriteGet("PauseScreen", "btn_music_off");
                // Stop runs on every refresh while music is off, including at Initialize.
                GameRoot.Instance.BgMusic.Stop();
            }
        }

        private void OnSoundRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            CommonSetting.Instance.IsSound = !CommonSetting.Instance.IsSound;
            BtnSoundRefresh();
        }

        private void BtnSoundRefresh()
        {
            if (CommonSetting.Instance.IsSound)
            {
                this.btnSound.Sprite = Res.SpriteGet("PauseScreen", "btn_sound");
            }
            else
            {
                this.btnSound.Sprite = Res.SpriteGet("PauseScreen", "btn_sound_off");
            }
        }

        private void OnVibrateRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // IsWaSound is the flag behind the vibrate button's on and off sprites.
            CommonSetting.Instance.IsWaSound = !CommonSetting.Instance.IsWaSound;
            BtnVibrateRefresh();
        }

        private void BtnVibrateRefresh()
        {
            if (CommonSetting.Instance.IsWaSound)
            {
                this.btnVibrate.Sprite = Res.SpriteGet("PauseScreen", "btn_vibrate");
            }
            else
            {
                this.btnVibrate.Sprite = Res.SpriteGet("PauseScreen", "btn_vibrate_off");
            }
        }

        private void OnParticleRelease(GameObject go)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // Particle setting flipped, then its sprite swapped in BtnParticleRefresh.
            CommonSetting.Instance.IsParticle = !CommonSetting.Instance.IsParticle;
            BtnParticleRefresh();
        }

        private void BtnParticleRefresh()
        {
            if (CommonSetting.Instance.IsParticle)
            {
                this.btnParticle.Sprite = Res.SpriteGet("PauseScreen", "btn_effect");
            }
            else
            {
                this.btnParticle.Sprite = Res.SpriteGet("PauseScreen", "btn_effect_off");
            }
        }

        /// <summary>
        /// 更新。
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // Escape only acts while this popup is the current one, so Escape on ReStartPop above
            // it does not continue the game.
            if (Input.GetKeyDown(KeyCode.Escape) && GameRoot.Instance.CurPop == this)
            {
                OnContinueRelease(null);
            }
        }
    }
}
