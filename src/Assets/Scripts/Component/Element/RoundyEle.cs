/*
 * A board tile component that moves and animates itself every frame from a few flags and shared
 * counters. Initialize picks the tile's sprites and tint from a colour name and forwards presses
 * to SelectAction. Intial puts the tile on a grid cell and starts its drop-in, and
 * SetIntialPosition places it above the board. Update switches on state. FallStart drops the tile
 * under gravity and then moves it to Normal. In Normal, the tile blinks and disappears alongside a
 * priority chain that runs one motion per frame: tornado, undo move, undo scale, fall, left shift,
 * settle. The static counters are shared by every tile and set the order, so a left shift waits
 * until no tile is disappearing or falling, and an undo scale waits until no undo move is left.
 */
using Assets.Scripts.Component.Element;
using Assets.Scripts.Component.Page;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// 方块
    /// </summary>
    public class RoundyEle : MonoBehaviour
    {
        /// <summary>
        /// 初始位置 行
        /// </summary>
        public int OriRow;
        /// <summary>
        /// 初始位置 列
        /// </summary>
        public int OriCol;
        /// <summary>
        /// 当前位置 行
        /// </summary>
        public int Row;
        /// <summary>
        /// 当前位置 列
        /// </summary>
        public int Col;
        /// <summary>
        /// 颜色 名
        /// </summary>
        public string jewName;
        /// <summary>
        /// Set to the same value as jewName. It names the three sprites (the base name, "_on" and
        /// "_surprise") and picks the tint.
        /// </summary>
        public string TextureName;
        /// <summary>
        /// The tint chosen in Initialize from the colour name. It becomes the particles' minColor
        /// when the tile disappears normally.
        /// </summary>
        public Color color;
        /// <summary>
        /// 状态
        /// </summary>
        public RoundyState state;
        /// <summary>
        /// Read and written only through IsCheck. ResetStatus clears it.
        /// </summary>
        private bool isCheck;
        /// <summary>
        /// 是否被选中
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Called with this tile when its sprite is pressed. While it is null, presses do nothing.
        /// </summary>
        public Action<RoundyEle> SelectAction;
        /// <summary>
        /// Turns on the settle branch of Update when no higher-priority motion flag is set. Intial,
        /// ResetStatus and the end of a fall or left shift set it true.
        /// </summary>
        private bool isNormal;
        /// <summary>
        /// Picks the gradual shrink-out over the instant hide. It is cleared once the shrink has
        /// finished.
        /// </summary>
        private bool isDisappearBomb;
        /// <summary>
        /// 是否已消失
        /// </summary>
        private bool isDisappear;
        /// <summary>
        /// The tile's place in a chain of removals. It scales the start delay, the sound pitch and
        /// the score popup.
        /// </summary>
        private int disappearSerial;
        /// <summary>
        /// Seconds left before the disappearance plays. For example, serial 3 gives 3 × 0.12 = 0.36
        /// s.
        /// </summary>
        private float disappearDelay;
        public static float DisappearDelayDefault = 0.12f;
        private bool isFall;
        /// <summary>
        /// Seconds to wait before a fall starts. Update counts it down before any movement happens.
        /// </summary>
        public float FallDelay;
        private bool isLeft;
        private bool isUndo_Move;
        private bool isUndo_Scale;
        private bool isTonado;
        /// <summary>
        /// The local position of row 0, column 0. Columns step right by GameConfig.WIDTH and rows
        /// step down by GameConfig.HEIGHT.
        /// </summary>
        public static Vector3 TopLeftPosition = new Vector3(-216, 234, 0);
        /// <summary>
        /// These counters are static, so all tiles share them. Each counts the tiles now running
        /// one animation. A setter raises a count only on a false-to-true change, and Update lowers
        /// it when the animation ends.
        /// </summary>
        public static int DisappearCount = 0;
        public static int FallCount = 0;
        public static int LeftCount = 0;
        public static int UndoCount_Move = 0;
        public static int UndoCount_Scale = 0;
        /// <summary>
        /// 显示动画延时
        /// </summary>
        public float frameDelay;
        /// <summary>
        /// Stretches the whole blink timeline. Each finished cycle multiplies it by 1.06 until it
        /// reaches 2 or more.
        /// </summary>
        public float frameDelayScale = 1;
        /// <summary>
        /// 图片_正常
        /// </summary>
        public Sprite texture;
        /// <summary>
        /// 图片_Over
        /// </summary>
        public Sprite textureOver;
        /// <summary>
        /// 图片_Selected
        /// </summary>
        public Sprite textureSelected;
        /// <summary>
        /// 可消去方块 精灵
        /// </summary>
        public UI2DSprite RoundySprite;
        /// <summary>
        /// 可消去方块 碰撞盒
        /// </summary>
        public BoxCollider2D RoundyBoxCollider2D;
        /// <summary>
        /// 选中框 精灵
        /// </summary>
        public UI2DSprite RoundyFrameSprite;

        /// <summary>
        /// 移动 初始速度
        /// </summary>
        public Vector2 CurSpeedDirection;
        /// <summary>
        /// Velocity per axis in units per second. Gravity in the fall and settle branches uses y,
        /// and the left shift uses x.
        /// </summary>
        public Vector3 CurSpeed;
        /// <summary>
        /// 当前任务移动 初始位置
        /// </summary>
        public Vector3 IntialCurPosition;
        /// <summary>
        /// 当前 绝对位置
        /// </summary>
        public Vector3 CurPosition;
        /// <summary>
        /// 目标 绝对位置
        /// </summary>
        public Vector3 TarPosition;

        float DistanceTemp;
        /// <summary>
        /// The fixed speed of an undo move, in units per second.
        /// </summary>
        public float CurSpeedValue = 800;
        Vector2 CurSpeedDirectionTemp;

        /// <summary>
        /// 是否已被检查过
        /// </summary>
        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                isCheck = value;
            }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Selection changes are ignored while the tile is falling or shifting left, so the
                // sprite and blink state are not touched mid-motion.
                if (IsFall || IsLeft)
                    return;
                isSelected = value;
                if (isSelected)
                {
                    // Restarts the blink at normal tempo. The upward speed of 160 becomes a small
                    // hop in the settle branch: 160² / (2 × 1320) ≈ 9.7 units high.
                    frameDelay = 0;
                    frameDelayScale = 1;
                    CurSpeed.y = 160;
                    RoundySprite.sprite2D = textureSelected;
                    RoundyFrameSprite.gameObject.SetActive(true);
                }
                else
                {
                    // Going back to unselected restores the plain sprite and hides the frame.
                    RoundySprite.sprite2D = texture;
                    RoundyFrameSprite.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 是否 正常
        /// </summary>
        public bool IsNormal
        {
            get { return isNormal; }
            set
            {
                isNormal = value;
            }
        }

        /// <summary>
        /// 是否已消失
        /// </summary>
        public bool IsDisappear
        {
            get { return isDisappear; }
            set
            {
                // Counts only the first change to true. A tile that disappears mid-fall or
                // mid-shift leaves those counts here, which is why the fall and shift endings skip
                // their decrement once isDisappear is set. Setting false never lowers
                // DisappearCount; Update does that.
                if (!isDisappear && value)
                {
                    DisappearCount++;
                    if (IsFall)
                        FallCount--;
                    if (IsLeft)
                        LeftCount--;
                }
                isDisappear = value;
            }
        }

        /// <summary>
        /// 是否 下落
        /// </summary>
        public bool IsFall
        {
            get
            {
                return isFall;
            }
            set
            {
                // A rising edge adds the tile to FallCount. The upward 600 gives a hop of about
                // 600² / (2 × 7590) ≈ 23.7 units before the fall gravity pulls the tile down.
                if (!isFall && value)
                    FallCount++;
                isFall = value;
                if (isFall)
                {
                    CurSpeed.y = 600;
                }
            }
        }

        /// <summary>
        /// 是否 向左
        /// </summary>
        public bool IsLeft
        {
            get
            {
                return isLeft;
            }
            set
            {
                // A rising edge adds the tile to LeftCount and sets a constant leftward speed of
                // 300 units per second.
                if (!isLeft && value)
                    LeftCount++;
                isLeft = value;
                if (isLeft)
                {
                    CurSpeed.x = -300;
                }
            }
        }

        /// <summary>
        /// 是否 撤销 移动位置
        /// </summary>
        public bool IsUndo_Move
        {
            get
            {
                return isUndo_Move;
            }
            set
            {
                // Only a rising edge counts. Update lowers UndoCount_Move itself when the move
                // ends.
                if (!isUndo_Move && value)
                    UndoCount_Move++;
                isUndo_Move = value;
            }
        }

        /// <summary>
        /// 是否 撤销 显示
        /// </summary>
        public bool IsUndo_Scale
        {
            get
            {
                return isUndo_Scale;
            }
            set
            {
                // Only a rising edge counts. Update lowers UndoCount_Scale itself when the
                // scale-up ends.
                if (!isUndo_Scale && value)
                    UndoCount_Scale++;
                isUndo_Scale = value;
            }
        }

        /// <summary>
        /// 是否 使用 龙卷风
        /// </summary>
        public bool IsTonado
        {
            get
            {
                return isTonado;
            }
            set
            {
                isTonado = value;
            }
        }

        protected void Start()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="Name_P"></param>
        public void Initialize(string Name_P)
        {
            jewName = Name_P;
            TextureName = Name_P;
            // An unknown name falls back to white. Every channel is a 0–255 value divided by 255,
            // except lpurple's blue channel, which is set to full.
            if ("blue".Equals(TextureName))
            {
                color = new Color(75f / 255, 202f / 255, 254f / 255);
            }
            else if ("green".Equals(TextureName))
            {
                color = new Color(103f / 255, 234f / 255, 176f / 255);
            }
            else if ("pink".Equals(TextureName))
            {
                color = new Color(254f / 255, 170f / 255, 198f / 255);
            }
            else if ("red".Equals(TextureName))
            {
                color = new Color(252f / 255, 100f / 255, 100f / 255);
            }
            else if ("yellow".Equals(TextureName))
            {
                color = new Color(255f / 255, 237f / 255, 162f / 255);
            }
            else if ("lpurple".Equals(TextureName))
            {
                color = new Color(212f / 255, 190f / 255, 1f / 1f);
            }
            else
            {
                color = Color.white;
            }
            // Loads the plain, "_on" and "_surprise" sprites from the GameScreen group under names
            // built from TextureName.
            texture = Res.SpriteGet("GameScreen", string.Format("{0}", TextureName), false);
            textureSelected = Res.SpriteGet("GameScreen", string.Format("{0}_on", TextureName), false);
            textureOver = Res.SpriteGet("GameScreen", string.Format("{0}_surprise", TextureName), false);

            //图
            RoundySprite = gameObject.transform.GetChild(0).GetComponent<UI2DSprite>();
            RoundySprite.sprite2D = texture;
            RoundyBoxCollider2D = RoundySprite.GetComponentInChildren<BoxCollider2D>();
            // The press area covers exactly one grid cell.
            RoundyBoxCollider2D.size = new Vector2(GameConfig.WIDTH, GameConfig.HEIGHT);
            // Only the press does anything. The drag-out and release handlers are empty.
            RoundySprite.AddPressDragOutReleaseTrigger(new EventDelegate(OnPressed), new EventDelegate(OnDragOuted), new EventDelegate(OnReleased));
            // The sprite stays hidden until Intial places the tile.
            RoundySprite.gameObject.SetActive(false);
            RoundyFrameSprite = gameObject.transform.GetChild(1).GetComponent<UI2DSprite>();

            // Must come after RoundyFrameSprite is assigned, because the setter toggles the frame.
            IsSelected = false;
        }

        /// <summary>
        /// ChangeState(FallStart) computes TarPosition from Row and Col, so those must be assigned
        /// first.
        /// </summary>
        public void Intial(int row, int col)
        {
            OriRow = row;
            OriCol = col;
            Row = row;
            Col = col;
            ChangeState(RoundyState.FallStart);
            RoundySprite.gameObject.SetActive(true);
            // Lower rows get higher depth, so they draw over the rows above. The frame sits one
            // step above its tile.
            RoundySprite.depth = 20 + row;
            RoundyFrameSprite.depth = RoundySprite.depth + 1;
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            IsSelected = false;
            isNormal = true;
            IsDisappear = false;
            isDisappearBomb = false;
            // The counters are static, so every call here zeroes the counts for all tiles, not
            // just this one.
            DisappearCount = 0;
            // Writing the fields directly skips the counting setters.
            isFall = false;
            FallCount = 0;
            IsLeft = false;
            LeftCount = 0;
            isTonado = false;
            RoundySprite.alpha = 1;
        }

        public void SetIntialPosition()
        {
            // Starts the tile above the board. Columns 0 and 9 start 448 above their column top.
            // Other columns add 0–6 random steps of 40 (up to 240). Example: column 3 with a roll
            // of 2 gets y = 234 + 448 + 80 = 762.
            CurPosition = TopLeftPosition + new Vector3(Col * GameConfig.WIDTH, 448 + (Col == 0 || Col == 9 ? 0 : UnityEngine.Random.Range(0, 7) * 40), 0);
            gameObject.transform.localPosition = CurPosition;
        }

        /// <summary>
        /// 重置 目标位置
        /// </summary>
        public void ResetTarPosition()
        {
            // Example: row 2, column 1 gives (-216 + WIDTH, 234 − 2 × HEIGHT).
            TarPosition = TopLeftPosition + new Vector3(Col * GameConfig.WIDTH, -Row * GameConfig.HEIGHT, 0);
        }

        /// <summary>
        /// 状态 重置
        /// </summary>
        public void ResetStatus()
        {
            // Reactivates an object that a disappearance deactivated and restores full scale.
            gameObject.SetActive(true);
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            IsCheck = false;
            IsSelected = false;
            IsNormal = true;
            IsDisappear = false;
        }

        /// <summary>
        /// 改变状态
        /// </summary>
        public void ChangeState(RoundyState roundyState)
        {
            // Entering FallStart recomputes the target from the current Row and Col. UndoScale has
            // no extra work here.
            if (roundyState == RoundyState.FallStart)
            {
                ResetTarPosition();
            }
            else if (roundyState == RoundyState.UndoScale)
            {

            }

            state = roundyState;
        }

        /// <summary>
        /// 设置 消失 普通
        /// </summary>
        /// <param name="Serial"></param>
        public void SetDisappear(int Serial)
        {
            // The upward speed 160 feeds the settle hop. The setter raises DisappearCount before
            // the delay is set. Serial 0 plays at once.
            CurSpeed = new Vector3(0, 160, 0);
            IsDisappear = true;
            disappearSerial = Serial;
            disappearDelay = Serial * DisappearDelayDefault;
        }

        /// <summary>
        /// 设置 消失 炸弹
        /// </summary>
        public void SetDisappear_Bomb()
        {
            // No delay and no hop. Update shrinks the tile out instead of hiding it at once.
            IsDisappear = true;
            isDisappearBomb = true;
            disappearSerial = 0;
            disappearDelay = 0;
        }

        void OnPressed()
        {
            if (SelectAction != null)
            {
                SelectAction(this);
            }
        }

        void OnDragOuted()
        {
        }

        void OnReleased()
        {
        }

        // Update is called once per frame
        protected void Update()
        {
            // Only Normal and FallStart move anything. In the other states the tile stays where
            // CurPosition already is.
            switch (state)
            {
                case RoundyState.Normal:

                    //如果是被选取了的话，则闪烁
                    if (!IsDisappear && isSelected)
                    {
                        if (frameDelay < 0.13332f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = textureSelected;
                        }
                        else if (frameDelay < 0.99990004f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = texture;
                        }
                        else if (frameDelay < 1.09989f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = textureSelected;
                        }
                        else if (frameDelay < 1.19988f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = texture;
                        }
                        else if (frameDelay < 1.29987f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = textureSelected;
                        }
                        else if (frameDelay < 2.9997f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = texture;
                        }
                        else if (frameDelay < 3.0996902f * frameDelayScale)
                        {
                            RoundySprite.sprite2D = textureSelected;
                        }
                        else
                        {
                            frameDelay = 0;
                            if (frameDelayScale < 2)
                            {
                                frameDelayScale *= 1.06f;
                            }
                        }
                        frameDelay += Time.deltaTime;
                    }

                    //消失动画
                    if (IsDisappear)
                    {
                        // The chain delay must run out before either kind of disappearance plays.
                        if (disappearDelay > 0)
                        {
                            disappearDelay -= Time.deltaTime;
                        }
                        else if (isDisappearBomb)
                        {
                            // Row and Col of -1 mark the tile as off the board. Shrinking at 2 per
                            // second, a full-size tile vanishes in 0.5 s before it is hidden and
                            // leaves DisappearCount.
                            Row = -1;
                            Col = -1;
                            gameObject.transform.localScale -= 2 * new Vector3(1, 1, 1) * Time.deltaTime;
                            if (gameObject.transform.localScale.x <= 0)
                            {
                                gameObject.transform.localScale = new Vector3(0, 0, 0);
                                gameObject.SetActive(false);
                                DisappearCount--;
                                isDisappearBomb = false;
                            }
                        }
                        else if (gameObject.activeSelf)
                        {
                            // A normal disappearance hides the tile in a single frame and ends its
                            // DisappearCount entry.
                            Row = -1;
                            Col = -1;
                            gameObject.transform.localScale = new Vector3(0, 0, 0);
                            gameObject.SetActive(false);
                            DisappearCount--;

                            if (CommonSetting.Instance.IsSound)
                            {
                                // Pitch rises 0.14 per chain step from 0.6 and is capped at 2.
                                // Serial 5 gives 1.3, and serial 11 would give 2.14, so it is
                                // clamped to 2.
                                GameRoot.Instance.Sound.pitch = 0.6f + (0.14f) * disappearSerial;
                                if (GameRoot.Instance.Sound.pitch > 2)
                                {
                                    GameRoot.Instance.Sound.pitch = 2;
                                }
                                GameRoot.Instance.Sound.PlayOneShot(GameRoot.Instance.Sound.clip);
                            }

                            // The burst uses the tile's tint and starts at the tile's local
                            // position in the game container.
                            if (CommonSetting.Instance.IsParticle && GamePage.Instance != null && GamePage.Instance.bg != null)
                            {
                                // 添加 粒子
                                List<Sprite> sps = new List<Sprite>();
                                sps.Add(Res.SpriteGet("TRoot", "1", false));
                                ParticleEleContainer ec = GamePage.Instance.gameContainer.gameObject.AddGo("ParticleEleContainer", string.Empty).AddComponent<ParticleEleContainer>();
                                ec.Initialize(ParticleEleContainerData.ParticleEleContainerDatas["Dis"], sps);
                                ec.ParticleEleContainerType = string.Empty;
                                ec.Depth = 140;
                                ec.minColor = color;
                                ec.scaleSpeed = -0.6f;
                                ec.gameObject.transform.localPosition = gameObject.transform.localPosition;
                                ec.AddParticles(new Vector3(0, 0), false);
                            }

                            // The popup shows 5s² − 5(s−1)² (that is, 10s − 5), so the popups of a
                            // chain of s tiles add up to 5s². For example, s = 3 shows 25. It
                            // flies to just right of the current score label.
                            if (disappearSerial >= 1 && GamePage.Instance != null && GamePage.Instance.bg != null)
                            {
                                //得分 添加 动效
                                GetScoreItemEle s = GamePage.Instance.frontContainer.gameObject.AddGo("GetScoreItemEle", string.Empty).AddComponent<GetScoreItemEle>();
                                s.Initialize();
                                s.transform.position = gameObject.transform.position;
                                s.PlayEffect((disappearSerial * disappearSerial * 5 - (disappearSerial - 1) * (disappearSerial - 1) * 5).ToString(), GamePage.Instance.curScoreEle.transform.localPosition + new Vector3(GamePage.Instance.curScoreEle.numberLabel.width * 0.5f, -GamePage.Instance.curScoreEle.numberLabel.height * 0.1f, 0));
                            }
                        }
                    }

                    // A tornado takes over every other motion. Each frame removes 0.8 × deltaTime
                    // of the starting offset in IntialCurPosition, about 1.25 s in total. Frames
                    // longer than 0.3 s use a fixed 0.24 step.
                    if (isTonado)
                    {
                        if (Time.deltaTime <= 0.3f)
                        {
                            CurPosition -= 0.8f * Time.deltaTime * IntialCurPosition;
                        }
                        else
                        {
                            CurPosition -= 0.24000001f * IntialCurPosition;
                        }
                        // Snaps to the origin once x is within 10 units. Meanwhile scale shrinks
                        // 0.6 per second to a floor of 0.1, and alpha fades 0.6 per second to 0.
                        if (Math.Abs(CurPosition.x) <= 10)
                        {
                            CurPosition = new Vector3(0, 0, 0);
                        }
                        gameObject.transform.localScale -= 0.6f * new Vector3(1, 1, 1) * Time.deltaTime;
                        if (gameObject.transform.localScale.x <= 0.1)
                        {
                            gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                        }
                        RoundySprite.alpha -= 0.6f * Time.deltaTime;
                        if (RoundySprite.alpha <= 0)
                        {
                            RoundySprite.alpha = 0;
                        }
                    }
                    //撤销动画，改变位置
                    else if (isUndo_Move)
                    {
                        // Moves in a straight line toward the target at 800 units per second. It
                        // snaps once the remaining distance fits in this frame's step, for example
                        // 800 / 60 ≈ 13.3 units at 60 fps.
                        CurSpeedDirectionTemp = TarPosition - CurPosition;
                        DistanceTemp = Convert.ToSingle(Math.Pow(Math.Pow(CurSpeedDirectionTemp.x, 2) + Math.Pow(CurSpeedDirectionTemp.y, 2), 0.5));
                        CurSpeedDirection = CurSpeedDirectionTemp / DistanceTemp;
                        if (DistanceTemp <= CurSpeedValue * Time.deltaTime)
                        {
                            CurPosition = TarPosition;
                            // The setter lowers no count, so the decrement here is the one that
                            // ends this tile's move.
                            IsUndo_Move = false;
                            UndoCount_Move--;
                        }
                        else
                        {
                            CurPosition += new Vector3(CurSpeedDirection.x, CurSpeedDirection.y) * CurSpeedValue * Time.deltaTime;
                        }
                    }
                    //撤销动画，改变大小
                    else if (isUndo_Scale)
                    {
                        // Waits until every tile has finished its undo move. It then grows 2 per
                        // second, so a tile at scale 0 needs 0.5 s to reach 1.
                        if (UndoCount_Move <= 0)
                        {
                            if (gameObject.transform.localScale.x < 1)
                            {
                                gameObject.transform.localScale += 2 * new Vector3(1, 1, 1) * Time.deltaTime;
                                if (gameObject.transform.localScale.x >= 1)
                                {
                                    gameObject.transform.localScale = new Vector3(1, 1, 1);
                                    isUndo_Scale = false;
                                    UndoCount_Scale--;
                                }
                            }
                        }
                    }
                    //下落动画
                    else if (IsFall)
                    {
                        // FallDelay staggers when tiles start falling. The fall starts only after
                        // it reaches 0.
                        if (FallDelay > 0)
                        {
                            FallDelay -= Time.deltaTime;
                        }
                        else if (CurPosition.y > TarPosition.y || CurSpeed != Vector3.zero)
                        {
                            // Uses much stronger gravity than the settle branch, so falls are fast
                            // after the initial hop. On landing the tile snaps to its target and
                            // leaves FallCount, unless it has already left by disappearing.
                            CurSpeed.y += -7590f * Time.deltaTime;
                            CurPosition.y += CurSpeed.y * Time.deltaTime;
                            if (CurPosition.y < TarPosition.y)
                            {
                                CurPosition.y = TarPosition.y;
                                isNormal = true;
                                IsFall = false;
                                if (!isDisappear)
                                    FallCount--;
                            }
                        }
                        else
                        {
                            CurPosition.y = TarPosition.y;
                        }
                    }
                    else if (isLeft)
                    {
                        // A left shift starts only once no tile anywhere is disappearing or
                        // falling, so columns close up after rows have settled. It moves at a
                        // constant speed and snaps at the target.
                        if (DisappearCount <= 0 && FallCount <= 0)
                        {
                            if (CurPosition.x > TarPosition.x)
                            {
                                CurPosition.x += CurSpeed.x * Time.deltaTime;
                                if (CurPosition.x < TarPosition.x)
                                {
                                    CurPosition.x = TarPosition.x;
                                    isNormal = true;
                                    // Writing the field skips the setter, so LeftCount is lowered
                                    // explicitly below.
                                    isLeft = false;
                                    if (!isDisappear)
                                        LeftCount--;
                                }
                            }
                            else
                            {
                                CurPosition.x = TarPosition.x;
                            }
                        }
                    }
                    else if (isNormal)
                    {
                        // Resting tiles use this branch to play the hop from selection: gravity
                        // 1320, then zero speed and a snap on landing.
                        if (CurPosition.y > TarPosition.y || CurSpeed != Vector3.zero)
                        {
                            CurSpeed.y += -1320f * Time.deltaTime;
                            CurPosition.y += CurSpeed.y * Time.deltaTime;
                            if (CurPosition.y < TarPosition.y)
                            {
                                CurSpeed = Vector3.zero;
                                CurPosition = TarPosition;
                            }
                        }
                        else
                        {
                            CurPosition = TarPosition;
                        }
                    }
                    break;
                case RoundyState.FallStart:
                    // Gravity of 1320 pulls the tile to its cell. From rest, the 448-unit drop
                    // takes √(2 × 448 / 1320) ≈ 0.82 s. It then switches to Normal.
                    if (CurPosition.y > TarPosition.y)
                    {
                        CurSpeed += new Vector3(0, -1320f * Time.deltaTime, 0);
                        CurPosition.y += CurSpeed.y * Time.deltaTime;
                        if (CurPosition.y <= TarPosition.y)
                        {
                            CurSpeed = Vector3.zero;
                            CurPosition = TarPosition;
                            ChangeState(RoundyState.Normal);

                            // Only column-0 tiles, which start at a fixed height, play the landing
                            // sound, so a refill is not heard once per tile.
                            if (CommonSetting.Instance.IsSound && Col == 0)
                            {
                                AudioSource.PlayClipAtPoint(Res.AudioClips["falldown"], new Vector3(0, 0, 0));
                            }
                        }
                    }
                    else
                    {
                        CurPosition = TarPosition;
                    }
                    break;
                case RoundyState.Fall:
                    break;
                case RoundyState.MoveToLeft:
                    break;
                case RoundyState.UndoScale:
                    break;
                case RoundyState.UndoMove:
                    break;
                default:
                    break;
            }

            // The position is written every frame in every state, so CurPosition alone decides
            // where the tile is drawn.
            gameObject.transform.localPosition = CurPosition;
        }
    }
}
