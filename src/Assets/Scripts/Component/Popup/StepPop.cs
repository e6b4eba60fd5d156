/*
 * Shows a scrollable map of 100 level steps and animates a marker along them to show the player's
 * progress, then closes or hands off to the game page. Show_Type runs Intial, which lights or
 * darkens steps and toggles the 50 and 100 markers and the max-level flag from PlayerData and
 * GameData. It then queues the steps to walk in routePoints and starts the first DOTween move
 * before the popup is shown. Each finished move calls StepMoveCompelte, which dequeues a step and
 * starts the next move. When the queue is empty, the Type string picks the finishing callback, and
 * most of those call Close. Close runs CompleteAction once and kills any pending marker tween.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Util;
using Assets.Scripts.Component.Element;
using Assets.Scripts.Data;
using Assets.Scripts.Component.Page;

namespace Assets.Scripts.Component.Popup
{
    public class StepPop : Pop
    {

        /// <summary>
        /// Created lazily by Instance and reused for every later showing, so per-showing state must
        /// be reset in Intial.
        /// </summary>
        private static StepPop _instance;

        /// <summary>
        /// Panel drawn 10 above the popup's own panel; the pass particle effect is parented here so
        /// it draws over the map.
        /// </summary>
        private GameObject frontGo;
        private UIPanel frontPanel;
        /// <summary>
        /// Scroll view panel at +6, so it renders between the popup's panel and frontGo.
        /// </summary>
        private GameObject bgGo;
        private UIPanel bgPanel;
        private UIScrollView bgScrollView;
        /// <summary>
        /// Base local position of the bottom-pivoted map; Intial moves the map down from here by
        /// 650 or 768 for later levels.
        /// </summary>
        private Vector3 bgPosition;
        private UI2DSprite bg;
        /// <summary>
        /// Filled in Initialize with steps initialized 1 to 100 in order, so the loops in Intial
        /// read entry i - 1 for step i.
        /// </summary>
        public List<StepEle> StepEleList;

        /// <summary>
        /// Shown while the level is below 50; from level 50 on, the roundy50_Save object replaces
        /// it.
        /// </summary>
        private GameObject roundy50;
        private UI2DSprite roundy502DSprite;
        private GameObject roundy50_Save;
        private GameObject roundy100;
        private UI2DSprite roundy1002DSprite;
        private GameObject roundy100_Save;

        /// <summary>
        /// Flag placed on the route point of PlayerData.MaxLevel by Intial, hidden when MaxLevel is
        /// 1 or less.
        /// </summary>
        private GameObject maxLevelGo;
        private UI2DSprite maxLevelFlag;

        /// <summary>
        /// Queue of steps the marker still has to walk to, consumed from the front by
        /// StepMoveCompelte.
        /// </summary>
        public List<StepEle> routePoints;
        public GameObject routeGo;
        public UI2DSprite route2DSprite;
        /// <summary>
        /// World position of the last step reached, used as the spawn point of the pass particles;
        /// it keeps its old value when a showing walks no steps.
        /// </summary>
        private Vector3 lastPosition = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// Run once by Close and then cleared, so each assignment fires at most once.
        /// </summary>
        public System.Action CompleteAction;

        /// <summary>
        /// Selects the behaviour of Intial and of the end of the walk; only "Continue", "Look",
        /// "Pass" and "GameOver" are handled, and any other value leaves the steps and marker
        /// untouched.
        /// </summary>
        public string Type = string.Empty;

        #region 属性

        public static StepPop Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Unity's overloaded null check is also true for a destroyed object, so a
                    // destroyed popup is rebuilt here under the first UIRoot.
                    _instance = UIRoot.list[0].gameObject.AddGo("StepPop", "POP").AddComponent<StepPop>();
                    _instance.Initialize();
                }
                return _instance;
            }
        }
        #endregion


        public override void Initialize()
        {
            // Runs first because the depth and render queue offsets below read Panel from the base
            // class.
            base.Initialize();

            frontGo = gameObject.AddGo("frontGo");
            frontGo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            frontPanel = frontGo.gameObject.AddComponent<UIPanel>();
            // StartAt with a fixed starting queue lets the +10 front panel always render after the
            // +6 map panel.
            frontPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            frontPanel.startingRenderQueue = Panel.startingRenderQueue + 10;
            frontPanel.depth = Panel.depth + 10;

            bgGo = gameObject.AddGo("bgGo");
            bgGo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            // Clips the map to a 480 by 800 view that scrolls with momentum and stops dragging
            // when the content fits.
            bgPanel = bgGo.AddScrollView(new Vector2(480.0f, 800.0f), Panel.depth + 6);
            bgPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            bgPanel.startingRenderQueue = Panel.startingRenderQueue + 6;
            bgPanel.depth = Panel.depth + 6;
            bgScrollView = bgPanel.GetComponent<UIScrollView>();
            bgScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
            bgScrollView.momentumAmount = 6;
            bgScrollView.disableDragIfFits = true;

            // With a bottom pivot, y = -400 puts the map's bottom edge at the bottom of the
            // 800-high view.
            bgPosition = new Vector3(0.0f, -400.0f, 0.0f);
            bg = bgGo.AddUISprite("bg", "Background", "bg_map", 0, new Vector2(0.0f, 0.0f));
            bg.pivot = UIWidget.Pivot.Bottom;
            bg.transform.localPosition = bgPosition;
            // The collider lets drags that start on the map scroll the view.
            bg.gameObject.AddComponent<UIDragScrollView>().AddCollider();

            StepEleList = new List<StepEle>();
            for (int i = 1; i <= 100; i++)
            {
                // Steps are children of the map sprite so they scroll with it.
                StepEle stepEle = bg.gameObject.AddGo("step").AddComponent<StepEle>();
                stepEle.Initialize(i);
                StepEleList.Add(stepEle);
            }

            #region roundy50

            // Three stacked sprites at depths 30 to 32; only the middle one takes press, drag-out
            // and release events.
            roundy50 = bg.gameObject.AddGo("roundy50");
            roundy50.transform.localPosition = new Vector3(53.0f, 728.0f, 0.0f);
            roundy50.AddUISprite("longzi1", "StepScreen", "longzi1", 30, new Vector2(0.0f, 0.0f));
            roundy502DSprite = roundy50.AddUISprite("longzi2", "StepScreen", "longzi2", 31, new Vector2(0.0f, 0.0f));
            roundy502DSprite.AddPressDragOutReleaseTrigger(new EventDelegate(OnRoundyPressed),new EventDelegate(OnRoundyDragOuted), new EventDelegate(OnRoundyReleased));
            roundy50.AddUISprite("longzi3", "StepScreen", "longzi3", 32, new Vector2(0.0f, 0.0f));
            roundy50.gameObject.SetActive(false);

            roundy50_Save = bg.gameObject.AddGo("roundy50_Save");
            // Alternate image at the same spot, scaled to 0.36, swapped in once level 50 is
            // reached.
            roundy50_Save.transform.localScale = new Vector3(0.36f, 0.36f, 0.36f);
            roundy50_Save.transform.localPosition = new Vector3(53.0f, 728.0f, 0.0f);
            roundy50_Save.AddUISprite("bigroundy", "StepScreen", "bigroundy", 30, new Vector2(0.0f, 0.0f));
            roundy50_Save.gameObject.SetActive(false);
            #endregion

            #region roundy100

            // Same layout as roundy50, further up the map, swapped at level 100.
            roundy100 = bg.gameObject.AddGo("roundy100");
            roundy100.transform.localPosition = new Vector3(124.0f, 1510.0f, 0.0f);
            roundy100.AddUISprite("longzi1", "StepScreen", "longzi1", 30, new Vector2(0.0f, 0.0f));
            roundy1002DSprite = roundy100.AddUISprite("longzi2", "StepScreen", "longzi", 31, new Vector2(0.0f, 0.0f));
            roundy1002DSprite.AddPressDragOutReleaseTrigger(new EventDelegate(OnRoundyPressed), new EventDelegate(OnRoundyDragOuted), new EventDelegate(OnRoundyReleased));
            roundy100.AddUISprite("longzi3", "StepScreen", "longzi3", 32, new Vector2(0.0f, 0.0f));
            roundy100.gameObject.SetActive(false);

            roundy100_Save = bg.gameObject.AddGo("roundy100_Save");
            roundy100_Save.transform.localScale = new Vector3(0.36f, 0.36f, 0.36f);
            roundy100_Save.transform.localPosition = new Vector3(124.0f, 1510.0f, 0.0f);
            roundy100_Save.AddUISprite("bigroundy", "StepScreen", "bigroundy2", 30, new Vector2(0.0f, 0.0f));
            roundy100_Save.gameObject.SetActive(false);
            #endregion

            maxLevelGo = bg.gameObject.AddGo("maxLevelGo");
            maxLevelGo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            maxLevelGo.gameObject.SetActive(false);
            maxLevelFlag = maxLevelGo.AddUISprite("maxLevelFlag", "StepScreen", "flag", 22, new Vector2(0.0f, 0.0f));
            // Bottom-left pivot with a -6 x offset makes the flag stand on the route point it is
            // moved to.
            maxLevelFlag.pivot = UIWidget.Pivot.BottomLeft;
            maxLevelFlag.transform.localPosition = new Vector3(-6.0f, 0.0f, 0.0f);

            routePoints = new List<StepEle>();
            routeGo = bg.gameObject.AddGo("routeGo");
            // Marker starts on the first route point; depth 24 draws it over the flag's 22.
            routeGo.transform.localPosition = StepEle.ROUTE_POINTS[0];
            route2DSprite = routeGo.AddUISprite("route2DSprite", "StepScreen", "roundy", 24, new Vector2(0.0f, 0.0f));
            route2DSprite.pivot = UIWidget.Pivot.Center;
            route2DSprite.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        public void Intial(string type = "")
        {
            // Resets the scroll position before the map is repositioned for this showing.
            bgScrollView.SetDragAmount(0.0f, 1.0f, false);

            this.Type = type;

            // Clamps MaxLevel to 100 so MaxLevel - 1 stays at most 99 when indexing ROUTE_POINTS;
            // values of 1 or less hide the flag.
            if (PlayerData.Instance.MaxLevel > 100)
            {
                PlayerData.Instance.MaxLevel = 100;
            }
            if (PlayerData.Instance.MaxLevel <= 1)
            {
                maxLevelGo.gameObject.SetActive(false);
            }
            else
            {
                maxLevelGo.gameObject.SetActive(true);
                maxLevelGo.transform.localPosition = StepEle.ROUTE_POINTS[PlayerData.Instance.MaxLevel - 1];
            }

            // The later checks overwrite the map position, so their order decides it: at level 55
            // with Type "Look" the map drops 650, and at level 65 it drops 768 whatever the Type.
            if (GameData.Instance.level < 50)
            {
                bg.transform.localPosition = bgPosition;
                roundy50.gameObject.SetActive(true);
                roundy50_Save.gameObject.SetActive(false);
                if (Type == "Pass")
                {
                    // On "Pass" from level 49 the walk ends on step 50, so the saved image is
                    // shown already.
                    if (GameData.Instance.level == 49)
                    {
                        roundy50.gameObject.SetActive(false);
                        roundy50_Save.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                bg.transform.localPosition = bgPosition;
                roundy50.gameObject.SetActive(false);
                roundy50_Save.gameObject.SetActive(true);

                if (Type != "Pass")
                {
                    bg.transform.localPosition = bgPosition - new Vector3(0.0f, 650.0f);
                }
            }

            // From level 60 on, a 768 shift replaces the 650 one set above, including for "Pass".
            if (GameData.Instance.level < 60)
            {
            }
            else
            {
                bg.transform.localPosition = bgPosition - new Vector3(0.0f, 768.0f);
            }

            if (GameData.Instance.level < 100)
            {
                roundy100.gameObject.SetActive(true);
                roundy100_Save.gameObject.SetActive(false);
                if (Type == "Pass")
                {
                    // Same swap as for 50: passing from level 99 ends the walk on step 100.
                    if (GameData.Instance.level == 99)
                    {
                        roundy100.gameObject.SetActive(false);
                        roundy100_Save.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                roundy100.gameObject.SetActive(false);
                roundy100_Save.gameObject.SetActive(true);
            }

            // Cleared so that leftover steps from an interrupted showing are not walked again.
            routePoints.Clear();
            bool isFindLastLevel = false;
            int _level = 0;
            int _subLevel = 0;
            // Tens part of the level. With level 37, _level is 3, so steps below 30 are lit and
            // the step with LevelIndex 30 is lit and gets the marker.
            _level = GameData.Instance.level / 10;
            _subLevel = GameData.Instance.level % 10;
            // For level 37, steps 31 to 37 are dark and queued, so the marker walks from step 30
            // to step 37.
            if (Type == "Continue")
            {
                for (int i = 1; i <= 100; i++)
                {
                    StepEle stepEle = StepEleList[i - 1];
                    if (stepEle.LevelIndex < _level * 10)
                    {
                        stepEle.SetLight();
                    }
                    else
                    {
                        if (!isFindLastLevel)
                        {
                            isFindLastLevel = true;
                            stepEle.SetLight();
                            routeGo.transform.localPosition = StepEle.ROUTE_POINTS[stepEle.LevelIndex - 1];
                        }
                        else
                        {
                            stepEle.SetDark();

                            if (stepEle.LevelIndex <= GameData.Instance.level)
                            {
                                routePoints.Add(stepEle);
                            }
                        }
                    }
                }

                // At level 30 nothing is queued. A 1-second tween to the marker's own position
                // then acts as a pause before ContinueMoveCompelte.
                if (routePoints.Count > 0)
                {
                    if (CommonSetting.Instance.IsSound)
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("walk")], new Vector3(0.0f, 0.0f, 0.0f));
                    }
                    // Each target is lit as the 0.4-second move toward it starts.
                    routePoints[0].SetLight();
                    routeGo.transform.DOLocalMove(routePoints[0].transform.localPosition, 0.4f).OnComplete(StepMoveCompelte);
                }
                else
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 1.0f).OnComplete(ContinueMoveCompelte);
                }
            }
            else if (Type == "Look")
            {
                // Same as "Continue", but the walk ends in LookMoveCompelte, which does nothing,
                // so the popup stays open.
                for (int i = 1; i <= 100; i++)
                {
                    StepEle stepEle = StepEleList[i - 1];
                    if (stepEle.LevelIndex < _level * 10)
                    {
                        stepEle.SetLight();
                    }
                    else
                    {
                        if (!isFindLastLevel)
                        {
                            isFindLastLevel = true;
                            stepEle.SetLight();
                            routeGo.transform.localPosition = StepEle.ROUTE_POINTS[stepEle.LevelIndex - 1];
                        }
                        else
                        {
                            stepEle.SetDark();

                            if (stepEle.LevelIndex <= GameData.Instance.level)
                            {
                                routePoints.Add(stepEle);
                            }
                        }
                    }
                }

                if (routePoints.Count > 0)
                {
                    if (CommonSetting.Instance.IsSound)
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("walk")], new Vector3(0.0f, 0.0f, 0.0f));
                    }
                    routePoints[0].SetLight();
                    routeGo.transform.DOLocalMove(routePoints[0].transform.localPosition, 0.4f).OnComplete(StepMoveCompelte);
                }
                else
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 1.0f).OnComplete(LookMoveCompelte);
                }
            }
            else if (Type == "Pass")
            {
                // Like "Continue", but the queue runs one step past the level: at level 37 the
                // marker walks steps 31 to 38.
                for (int i = 1; i <= 100; i++)
                {
                    StepEle stepEle = StepEleList[i - 1];
                    if (stepEle.LevelIndex < _level * 10)
                    {
                        stepEle.SetLight();
                    }
                    else
                    {
                        if (!isFindLastLevel)
                        {
                            isFindLastLevel = true;
                            stepEle.SetLight();
                            routeGo.transform.localPosition = StepEle.ROUTE_POINTS[stepEle.LevelIndex - 1];
                        }
                        else
                        {
                            stepEle.SetDark();

                            if (stepEle.LevelIndex <=GameData.Instance.level + 1)
                            {
                                routePoints.Add(stepEle);
                            }
                        }
                    }
                }

                if (routePoints.Count > 0)
                {
                    if (CommonSetting.Instance.IsSound)
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("walk")], new Vector3(0.0f, 0.0f, 0.0f));
                    }
                    routePoints[0].SetLight();
                    routeGo.transform.DOLocalMove(routePoints[0].transform.localPosition, 0.4f).OnComplete(StepMoveCompelte);
                }
                else
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 1.0f).OnComplete(PassMoveCompelte);
                }
            }
            else if (Type == "GameOver")
            {
                // No walk here. The marker is reset to the first point and moves to the step equal
                // to the level, staying on the first point if no step matches.
                routeGo.transform.localPosition = StepEle.ROUTE_POINTS[0];
                for (int i = 1; i <= 100; i++)
                {
                    StepEle stepEle = StepEleList[i - 1];
                    if (stepEle.LevelIndex < GameData.Instance.level)
                    {
                        stepEle.SetLight();
                    }
                    else if (stepEle.LevelIndex == GameData.Instance.level)
                    {
                        stepEle.SetLight();
                        routeGo.transform.localPosition = StepEle.ROUTE_POINTS[stepEle.LevelIndex - 1];
                    }
                    else
                    {
                        stepEle.SetDark();
                    }
                }
                if (CommonSetting.Instance.IsSound)
                {
                    AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("falldowngameover")], new Vector3(0.0f, 0.0f, 0.0f));
                }
                // SetSpeedBased makes 800 a speed, so the 800-unit drop takes about one second
                // after a 0.6-second delay, then the popup closes.
                routeGo.transform.DOLocalMove(routeGo.transform.localPosition + new Vector3(0.0f, -800.0f, 0.0f),800.0f).SetSpeedBased().OnComplete(GameOverCompelte).SetDelay(0.6f);
            }
        }

        /// <summary>
        /// Intial sets all state and starts the first tween before the popup becomes visible.
        /// </summary>
        public void Show_Type(bool autoClose = true,string type = "")
        {
            Intial(type);
            Show(autoClose);
        }

        public override void Show(bool autoClose = true)
        {
            base.Show(autoClose);
        }

        public override void Close()
        {
            // Runs before clearing so that a callback set during the showing fires exactly once on
            // close.
            if (CompleteAction!=null)
            {
                CompleteAction();
            }
            CompleteAction = null;

            // DOKill does not fire OnComplete, so a pending finishing callback such as
            // ContinueMoveCompelte cannot run after the popup has closed.
            this.routeGo.transform.DOKill();
            base.Close();
        }

        private void OnRoundyPressed()
        {
            if (CommonSetting.Instance.IsSound)
            {
                // Integer Random.Range excludes the upper bound, so one of jiao1 to jiao3 plays.
                AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("jiao{0}", UnityEngine.Random.Range(1, 4))], new Vector3(0.0f, 0.0f, 0.0f));
            }
        }

        private void OnRoundyDragOuted()
        { 
        }

        private void OnRoundyReleased()
        {
        }

        /// <summary>
        /// Only scheduled by tweens started while routePoints has a first entry, which it reads.
        /// When the queue runs out, a stationary tween pauses 1 second (0.1 for "Pass") before the
        /// Type's finishing callback.
        /// </summary>
        private void StepMoveCompelte()
        {
            // World position, not local, because it is later assigned to a particle container
            // under frontGo.
            lastPosition = routePoints[0].transform.position;
            routePoints.RemoveAt(0);
            if (routePoints.Count > 0)
            {
                if (CommonSetting.Instance.IsSound)
                {
                    AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("walk")], new Vector3(0.0f, 0.0f, 0.0f));
                }
                routePoints[0].SetLight();
                routeGo.transform.DOLocalMove(routePoints[0].transform.localPosition, 0.4f).OnComplete(StepMoveCompelte);
            }
            else
            {
                if (Type == "Continue")
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 1.0f).OnComplete(ContinueMoveCompelte);
                }
                else if (Type == "Look")
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 1.0f).OnComplete(LookMoveCompelte);
                }
                else if (Type == "Pass")
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 0.1f).OnComplete(PassMoveCompelte);
                }
                else if (Type == "GameOver")
                {
                    routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 1.0f).OnComplete(GameOverCompelte);
                }
            }
        }

        private void ContinueMoveCompelte()
        {
            // Close runs CompleteAction before the game page is shown.
            Close();
            GamePage.Instance.Show(true);
        }

        private void LookMoveCompelte()
        { 
        }

        private void PassMoveCompelte()
        {
            #region 闪星

            List<Sprite> sps = new List<Sprite>();
            sps.Add(Res.SpriteGet("TRoot", "star_perfect1", false));
            sps.Add(Res.SpriteGet("TRoot", "star_perfect2", false));
            // A new container is added under frontGo each time, placed on the last step reached.
            ParticleEleContainer particleEleContainer = frontGo.AddGo("ParticleEleContainer").AddComponent<ParticleEleContainer>();
            particleEleContainer.ParticleEleContainerType = string.Empty;
            particleEleContainer.Depth = 140;
            particleEleContainer.gameObject.transform.position = lastPosition;
            particleEleContainer.Initialize(ParticleEleContainerData.ParticleEleContainerDatas["Pass"],sps);
            particleEleContainer.AddParticles(new Vector3(0.0f, 0.0f));

            #endregion
            if (CommonSetting.Instance.IsSound)
            {
                AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("pass")], new Vector3(0.0f, 0.0f, 0.0f));
            }
            // Stationary 3-second tween keeps the popup open while the particles and sound play.
            routeGo.transform.DOLocalMove(routeGo.transform.localPosition, 3.0f).OnComplete(PassCompelte);
        }

        private void PassCompelte()
        {
            Close();
        }

        private void GameOverCompelte()
        {
            Close();
        }

        /// <summary>
        /// Stops the marker before closing; Close also kills the tween.
        /// </summary>
        private void OnBackRelease(GameObject go)
        {
            this.routeGo.transform.DOKill();
            Close();
        }

        protected override void Update()
        {
            base.Update();
        }
    }
} 
