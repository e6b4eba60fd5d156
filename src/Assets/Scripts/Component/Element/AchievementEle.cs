/*
 * Builds one row of an achievement list out of NGUI widgets and keeps it in step with the shared
 * achievement and player data. Initialize has to run first: it creates every child widget, stores
 * the index, and sets the title, description and coin reward from a switch over the
 * AchievementData constants. Intial then reads AchievementData.Instance and turns on at most one
 * of three right-hand states: a progress bar with a percentage while the goal is unmet, a
 * get-coins button once it is met but unclaimed, or a Completed label once claimed. Releasing the
 * button credits the reward, marks it claimed, reruns Intial and then fires GetCoinsComplete.
 */
using UnityEngine;
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
	/// <summary>
	/// Call Initialize before Intial or before the button can be released, because both dereference
	/// widget fields that stay null until Initialize has created them.
	/// </summary>
	public class AchievementEle : MonoBehaviour {

        /// <summary>
        /// Picks the entry this row shows. Both switches compare it against the AchievementData
        /// constants. The claim handler subtracts one from it and uses the result as the slot it
        /// writes in achi_achievement_get.
        /// </summary>
        public int AchievementIndex;


        // container
        private UI2DSprite containerSprite;
        
        //left
        private UnityEngine.Sprite iconSprite;
        /// <summary>
        /// Starts with the "unknow" sprite. Initialize swaps in the per-index icon, and Intial puts
        /// "unknow" back whenever the goal is still unmet.
        /// </summary>
        private UI2DSprite icon2DSprite;

        //content
        private UILabel nameLabel;                     // name label
        private UILabel desLabel;                      // des label
        /// <summary>
        /// Parent of the coin icon and the amount label, so moving it moves both. Three entries in
        /// Initialize lower it.
        /// </summary>
        private GameObject coinGo;
        /// <summary>
        /// Keeps its earlier value until Initialize's switch assigns it. An index with no matching
        /// case leaves it unchanged, and the claim handler then credits that unchanged value.
        /// </summary>
        public int CoinReward;
        private UILabel coinLabel;                     // coin label
      
        /// <summary>
        /// Groups the progress background, the fill and the percentage. Intial activates it only in
        /// the branch where the goal is unmet.
        /// </summary>
        private GameObject unCompleteGo;
        private UILabel unCompleteLabel;
        private UI2DSprite unCompleteBgSprite;
        /// <summary>
        /// Filled horizontally, so fillAmount 0.5 draws half of its width. Intial sets the fill
        /// from a counter divided by the goal, and the percentage text is computed back from this
        /// fill.
        /// </summary>
        private UI2DSprite unCompleteSprite;
      

        //right
        private ButtonEle btnGetCoins;
        /// <summary>
        /// Invoked with no arguments only after a claim has updated the data and refreshed this
        /// row. A null value means no listener, and the handler skips the call.
        /// </summary>
        public Action GetCoinsComplete;
        /// <summary>
        /// Shown by Intial only when the reward for this entry is already marked as claimed.
        /// </summary>
        private UILabel completeLabel;
        

	    protected void Start () {
            
	    }

        /// <summary>
        /// Builds the whole row under this GameObject. A container sprite holds the icon on the
        /// left; the name, description and coin amount in the middle; the progress group; and the
        /// button and Completed label on the right. Afterwards it fills in the per-entry texts and
        /// reward. It reads no saved progress at all, so the progress bar, button and Completed
        /// label stay in their built-in state until Intial is called.
        /// </summary>
        public void Initialize(int achievementIndex)
        {
            AchievementIndex = achievementIndex;
            // Every other widget below is created as a child of this container, so positions are
            // relative to its centre.
            containerSprite = gameObject.AddUISprite("ItemContainer", null, 10, new Vector2(0,0));

            //left
            icon2DSprite = containerSprite.gameObject.AddUISprite("icon2DSprite", Res.SpriteGet("AchievementList", "unknow", false), 20, new Vector2(-157.6f, 0));

            //content
            nameLabel = containerSprite.gameObject.AddTTLabel("nameLabel", Res.Arial, 20f, new Vector2(-106, 25), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            nameLabel.fontStyle = FontStyle.Bold;
            nameLabel.spacingX = 1;
            nameLabel.spacingY = 1;
            // Switched to a Left pivot after creation with Center, so the text grows rightwards
            // from a fixed starting point instead of spreading both ways.
            nameLabel.pivot = UIWidget.Pivot.Left;
            // Colour components are written as 8-bit values over 255 because Color takes 0 to 1;
            // this is (252, 206, 2).
            nameLabel.color = new Color(252f / 255f, 206f / 255f, 2f / 255f);
            // Left empty here; the switch at the end of this method writes the real title.
            nameLabel.text = string.Empty;
            // Position is applied again after the pivot change, so the label's left edge, not its
            // centre, sits at x -106. The name and description then start at the same x whatever
            // their length.
            nameLabel.transform.localPosition = new Vector3(-106, 25, 0);

            desLabel = containerSprite.gameObject.AddTTLabel("desLabel", Res.Arial, 14f, new Vector2(-106, 0), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            desLabel.fontStyle = FontStyle.Bold;
            // Replaces the ResizeFreely passed at creation. With the width fixed at 213, long
            // descriptions wrap onto more lines and the label grows in height rather than width.
            desLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            desLabel.width = 213;
            desLabel.spacingX = 1;
            desLabel.spacingY = 1;
            desLabel.pivot = UIWidget.Pivot.Left;
            desLabel.color = Color.white;
            desLabel.text = string.Empty;
            // Same reason as for the name: once the pivot is Left, the left edge of the
            // description lines up under the name at x -106.
            desLabel.transform.localPosition = new Vector3(-106, 0, 0);


            coinGo = containerSprite.gameObject.AddGo("coinGo", string.Empty);
            // Places the coin row below the description at (-96, -21.2) relative to the container.
            // The coin icon and the amount are positioned relative to this object.
            coinGo.transform.localPosition = new Vector3(- 96, - 21.2f, 0);
            coinGo.AddUISprite("CoinSprite", Res.SpriteGet("AchievementList", "coin", false), 20, new Vector2(0, 0));
            coinLabel = coinGo.AddTTLabel("priceLabel", Res.Arial, 20f, new Vector2(0, 0), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            coinLabel.spacingX = 1;
            coinLabel.spacingY = 1;
            coinLabel.fontStyle = FontStyle.Bold;
            coinLabel.pivot = UIWidget.Pivot.Left;
            coinLabel.color = new Color(252f / 255f, 206f / 255f, 0f / 255f);
            coinLabel.effectStyle = UILabel.Effect.Outline8;
            coinLabel.effectColor = new Color(0f, 0f, 0f, 2f / 255f);
            // CoinReward has not been assigned by the switch yet at this point. The assignment
            // after the switch replaces this text with the real reward.
            coinLabel.text = CoinReward.ToString("f0");
            // With a Left pivot at x 18.9 from the coin icon's position, extra digits in larger
            // rewards extend to the right, away from the icon.
            coinLabel.transform.localPosition = new Vector3(18.9f, - 2.6f);
           


            // Progress group sits at x 125 on the container. Its background, fill and percentage
            // are placed relative to this point.
            unCompleteGo = containerSprite.gameObject.AddGo("unCompleteGo", string.Empty);
            unCompleteGo.transform.localPosition = new Vector3(125f, 0f, 0f);
            unCompleteBgSprite = unCompleteGo.AddUISprite("unCompleteBgSprite", Res.SpriteGet("AchievementList", "time1", false), 20, new Vector2(0, 0));
            // Left pivot so the background grows rightwards from the group's origin, matching the
            // fill sprite below.
            unCompleteBgSprite.pivot = UIWidget.Pivot.Left;
            unCompleteBgSprite.transform.localPosition = new Vector3(0, 0, 0);
            unCompleteSprite = unCompleteGo.AddUISprite("unCompleteSprite", Res.SpriteGet("AchievementList", "time2", false), 20, new Vector2(0, 0));
            // Left pivot, together with the horizontal fill, makes the bar grow from its left end
            // as fillAmount rises.
            unCompleteSprite.pivot = UIWidget.Pivot.Left;
            unCompleteSprite.type = UIBasicSprite.Type.Filled;
            unCompleteSprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
            // Placeholder value. Every branch of Intial that makes the progress group visible
            // assigns a real fill first.
            unCompleteSprite.fillAmount = 0.1f;
            // Offset 5.4 to the right of the background's left edge.
            unCompleteSprite.transform.localPosition = new Vector3(5.4f, 0f, 0f);
            unCompleteLabel = unCompleteGo.AddTTLabel("unCompleteLabel", Res.Arial, 15f, new Vector2(0, 0), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            unCompleteLabel.fontStyle = FontStyle.Bold;
            unCompleteLabel.spacingX = 1;
            unCompleteLabel.spacingY = 1;
            unCompleteLabel.pivot = UIWidget.Pivot.Center;
            unCompleteLabel.color = new Color(0f / 255f, 255f / 255f, 230f / 255f);
            // Placeholder text. Intial rewrites it on every call from the fill amount.
            unCompleteLabel.text = "0%";
            unCompleteLabel.transform.localPosition = new Vector3(42f, 14f, 0f);

            //right
            btnGetCoins = containerSprite.gameObject.AddGo("btnSelectEle", string.Empty).AddComponent<ButtonEle>();
            btnGetCoins.Initialize(20, new Vector2(162, 0), Res.SpriteGet("AchievementList", "btn_getcoins", false), Res.SpriteGet("AchievementList", "btn_getcoins_on", false), null, true);
            btnGetCoins.OnPress += OnBtnGetPress;
            btnGetCoins.OnDragOut += OnBtnGetDragOut;
            btnGetCoins.OnRelease += OnBtnGetRelease;
            // Hidden at build time. Intial shows it only when the goal is met but the reward is
            // not yet claimed.
            btnGetCoins.gameObject.SetActive(false);

            completeLabel = containerSprite.gameObject.AddTTLabel("completeLabel", Res.Arial, 16f, new Vector2(0, 0), 100, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, UIWidget.Pivot.Center);
            completeLabel.fontStyle = FontStyle.Bold;
            completeLabel.spacingX = 1;
            completeLabel.spacingY = 1;
            // Right pivot at x 204.8, so the text ends at that x and extends leftwards.
            completeLabel.pivot = UIWidget.Pivot.Right;
            completeLabel.color = new Color(0f / 255f, 230f / 255f, 230f / 255f);
            completeLabel.transform.localPosition = new Vector3(204.8f, 0);
            completeLabel.text = "Completed";
            // Hidden at build time. Intial shows it only once the claimed flag for this entry is
            // set.
            completeLabel.gameObject.SetActive(false);



            // Sprite name built from the index, for example index 7 gives "achievement7". Intial
            // sets the same sprite again before deciding whether to cover it with "unknow".
            icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "achievement" + AchievementIndex, false);
            // Each case assigns the reward, title and description for one entry. Case labels must
            // be distinct compile-time constants. Several entries share a reward; for example,
            // Excellent_500, Perfect_100 and Impossible_50 all give 100. The default case leaves
            // both labels empty and CoinReward unchanged.
            switch (AchievementIndex)
            {
                case AchievementData.PASS_STAGE_1: CoinReward = 5;
                    nameLabel.text = "Rookie Start";
                    desLabel.text = "Pass the Level 1";
                    break;
                case AchievementData.PASS_STAGE_10: CoinReward = 20;
                    nameLabel.text = "Noob Growing";
                    desLabel.text = "Pass the Level 10";
                    break;
                case AchievementData.PASS_STAGE_30: CoinReward = 30;
                    nameLabel.text = "Hero Growling";
                    desLabel.text = "Pass the Level 30";
                    break;
                case AchievementData.PASS_STAGE_50: CoinReward = 50;
                    nameLabel.text = "Welcome Back";
                    desLabel.text = "Save the purple Roundy";
                    break;
                case AchievementData.PASS_STAGE_60: CoinReward = 60;
                    nameLabel.text = "Reach the halo";
                    desLabel.text = "Pass the Level 60";
                    break;
                case AchievementData.PASS_STAGE_80: CoinReward = 80;
                    nameLabel.text = "Brave Hero";
                    desLabel.text = "Pass the Level 80";
                    break;
                case AchievementData.PASS_STAGE_100: CoinReward = 100;
                    nameLabel.text = "Happy Reunion";
                    desLabel.text = "Save the white Roundy";
                    break;
                case AchievementData.Excellent_500: CoinReward = 100;
                    nameLabel.text = "Excellent";
                    desLabel.text = "Get Excellent 500 times";
                    break;
                case AchievementData.Perfect_100: CoinReward = 100;
                    nameLabel.text = "Perfect";
                    desLabel.text = "Get Perfect 100 times";
                    break;
                case AchievementData.Impossible_50: CoinReward = 100;
                    nameLabel.text = "Impossible";
                    desLabel.text = "Get Impossible 50 times";
                    break;
                case AchievementData.OhMyGod_10:
                    CoinReward = 50;
                    nameLabel.text = "Oh My God!";
                    desLabel.text = "Get Oh My God! 10 times";
                    break;
                case AchievementData.OhMyGod_200: CoinReward = 500;
                    nameLabel.text = "Unbelievable Miracle";
                    desLabel.text = "Get Oh My God! 200 times";
                    break;
                case AchievementData.CLEAR_ALL_1:
                    CoinReward = 20;
                    nameLabel.text = "Sweeper";
                    desLabel.text = "Get total clear once";
                    break;
                case AchievementData.CLEAR_ALL_500: CoinReward = 50;
                    nameLabel.text = "Professional Sweeper";
                    desLabel.text = "Get total clear 500 times";
                    break;
                case AchievementData.CLEAR_ALL_1000: CoinReward = 100;
                    nameLabel.text = "Super Sweeper";
                    desLabel.text = "Get total clear 1000 times";
                    break;
                case AchievementData.UNDO_1:
                    CoinReward = 5;
                    nameLabel.text = "I Regret it!";
                    desLabel.text = "Use an Undo";
                    break;
                case AchievementData.UNDO_100: CoinReward = 50;
                    nameLabel.text = "Play Fast And Loose";
                    desLabel.text = "Use Undo 100 times";
                    break;
                case AchievementData.COST_1:
                    CoinReward = 50;
                    nameLabel.text = "More Coins!";
                    desLabel.text = "Buy coins once";
                    break;
                case AchievementData.SAVEME_1:
                    CoinReward = 20;
                    nameLabel.text = "SAVE ME!";
                    desLabel.text = "Use Save Me once";
                    break;
                case AchievementData.SAVEME_100: CoinReward = 100;
                    nameLabel.text = "Save Me Specialist";
                    desLabel.text = "Use Save Me 100 times";
                    break;
                case AchievementData.LEFT_1:
                    CoinReward = 10;
                    nameLabel.text = "Just a Bit More";
                    desLabel.text = "1 block left when level up";
                    break;
                case AchievementData.PASS_IN_ONE_MINUTE:
                    CoinReward = 20;
                    nameLabel.text = "Quick Action";
                    desLabel.text = "Level up in 30 seconds";
                    break;
                case AchievementData.PASS_IN_HALF_MINUTE:
                    CoinReward = 50;
                    nameLabel.text = "Lightning Action";
                    desLabel.text = "Level up in 10 seconds";
                    break;
                case AchievementData.HAVE_10000_COIN:
                    CoinReward = 10;
                    nameLabel.text = "Zillionaire";
                    desLabel.text = "Get 10000 coins in total";
                    break;
                case AchievementData.COMPLETE_100:
                    CoinReward = 20;
                    nameLabel.text = "Battle-scarred";
                    desLabel.text = "Complete 100 games";
                    break;
                case AchievementData.COST_TIME_36000: CoinReward = 50;
                    nameLabel.text = "Faithful Player";
                    desLabel.text = "Game time accumulated 10 hours";
                    // Only COST_TIME_36000, COST_TIME_180000 and LEVEL_TOP_10 lower the coin row,
                    // from y -21.2 to -27, keeping x at -96. Every other entry keeps the position
                    // set when the row was built.
                    coinGo.transform.localPosition = new Vector3(coinGo.transform.localPosition.x, -27f, 0);
                    break;
                case AchievementData.COST_TIME_180000: CoinReward = 100;
                    nameLabel.text = "Super Player";
                    desLabel.text = "Game time accumulated 50 hours";
                    coinGo.transform.localPosition = new Vector3(coinGo.transform.localPosition.x, -27f, 0);
                    break;
                case AchievementData.LEVEL_TOP_10: CoinReward = 50;
                    nameLabel.text = "Top 10";
                    desLabel.text = "Ranked the top 10 in leaderboard history";
                    coinGo.transform.localPosition = new Vector3(coinGo.transform.localPosition.x, -27f, 0);
                    break;
                default:
                    break;
            }
            // Now shows the value chosen by the switch; for example, OhMyGod_200 displays "500".
            coinLabel.text = CoinReward.ToString();
          
        }
       
        /// <summary>
        /// Refreshes the row from AchievementData.Instance and may be called any number of times
        /// after Initialize. It first hides the three state widgets, then each case runs the same
        /// three-way test. If the achieved flag is false, it shows the unknown icon and the
        /// progress group, with the fill set to counter divided by goal, or 0 for one-off goals. If
        /// the flag is true but the claimed slot is false, it shows the button. Otherwise it shows
        /// Completed.
        /// </summary>
        public void Intial()
        {
            // Hiding all three first means a refresh after a state change cannot leave an old
            // widget visible. For example, without it the button would stay visible next to
            // Completed after a claim.
            unCompleteGo.gameObject.SetActive(false);
            btnGetCoins.gameObject.SetActive(false);
            completeLabel.gameObject.SetActive(false);

            // Restores the entry icon on every call, so a row that has moved from unmet to met
            // drops the "unknow" icon set by an earlier call.
            icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "achievement" + AchievementIndex, false);
            // Each case reads a fixed slot in achi_achievement_get, from 0 for PASS_STAGE_1 up to
            // 27 for LEVEL_TOP_10 in case order. The claim handler writes slot AchievementIndex -
            // 1. The two refer to the same entry only when each constant equals its slot plus one.
            switch (AchievementIndex)
            {
                case AchievementData.PASS_STAGE_1:
                    if (!AchievementData.Instance.achi_pass_stage_1)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Single-step goals like this one keep no running counter here, so their
                        // bar shows 0% until the achieved flag becomes true.
                        unCompleteSprite.fillAmount = 0;    
                    }
                    else if(!AchievementData.Instance.achi_achievement_get[0])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_STAGE_10:
                    if (!AchievementData.Instance.achi_pass_stage_10)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[1])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_STAGE_30:
                    if (!AchievementData.Instance.achi_pass_stage_30)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if(!AchievementData.Instance.achi_achievement_get[2])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_STAGE_50:
                    if (!AchievementData.Instance.achi_pass_stage_50)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[3])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_STAGE_60:
                    if (!AchievementData.Instance.achi_pass_stage_60)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[4])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_STAGE_80:
                     if (!AchievementData.Instance.achi_pass_stage_80)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                     else if (!AchievementData.Instance.achi_achievement_get[5])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_STAGE_100:
                    if (!AchievementData.Instance.achi_pass_stage_100)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[6])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }

                    break;
                case AchievementData.Excellent_500:
                    if (!AchievementData.Instance.achi_excellent_500)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // The float divisor makes this a float division, so a count of 125 gives
                        // 125 / 500 = 0.25 and the label reads "25%", rather than 0.
                        unCompleteSprite.fillAmount = AchievementData.Instance.excellentTimesAll / 500f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[7])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.Perfect_100:
                    if (!AchievementData.Instance.achi_perfect_100)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // For example, a count of 37 gives 37 / 100 = 0.37, shown as "37%".
                        unCompleteSprite.fillAmount = AchievementData.Instance.perfectTimesAll / 100f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[8])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.Impossible_50:
                    if (!AchievementData.Instance.achi_impossible_50)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // For example, a count of 20 gives 20 / 50 = 0.4, shown as "40%".
                        unCompleteSprite.fillAmount = AchievementData.Instance.impossibleTimesAll / 50f; ;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[9])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.OhMyGod_10:
                    if (!AchievementData.Instance.achi_ohmygod_10)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Shares ohMyGodTimesAll with OhMyGod_200. A count of 4 shows 4 / 10 = 40%
                        // here and 4 / 200 = 2% in the next case.
                        unCompleteSprite.fillAmount = AchievementData.Instance.ohMyGodTimesAll / 10f; ;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[10])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.OhMyGod_200:
                    if (!AchievementData.Instance.achi_ohmygod_200)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Same counter as the previous case with a goal of 200, so this bar fills
                        // twenty times more slowly.
                        unCompleteSprite.fillAmount = AchievementData.Instance.ohMyGodTimesAll / 200f; ;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[11])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.CLEAR_ALL_1:
                    if (!AchievementData.Instance.achi_clear_all_1)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[12])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.CLEAR_ALL_500:
                    if (!AchievementData.Instance.achi_clear_all_500)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Shares clearAllTimesAll with CLEAR_ALL_1000. A count of 250 shows 50%
                        // here and 25% there.
                        unCompleteSprite.fillAmount = AchievementData.Instance.clearAllTimesAll / 500f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[13])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.CLEAR_ALL_1000:
                    if (!AchievementData.Instance.achi_clear_all_1000)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // A count of 250 gives 250 / 1000 = 0.25, shown as "25%".
                        unCompleteSprite.fillAmount = AchievementData.Instance.clearAllTimesAll / 1000f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[14])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.UNDO_1:
                    if (!AchievementData.Instance.achi_undo_1)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[15])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.UNDO_100:
                    if (!AchievementData.Instance.achi_undo_100)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Progress comes from undoTimesAll; for example, 30 undos give 30%.
                        unCompleteSprite.fillAmount = AchievementData.Instance.undoTimesAll / 100f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[16])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.COST_1:
                    if (!AchievementData.Instance.achi_cost_1)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[17])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.SAVEME_1:
                    if (!AchievementData.Instance.achi_saveme_1)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[18])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.SAVEME_100:
                    if (!AchievementData.Instance.achi_saveme_100)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Progress for this entry is read from undoTimesSaveAll, divided by 100.
                        unCompleteSprite.fillAmount = AchievementData.Instance.undoTimesSaveAll / 100f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[19])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.LEFT_1:
                    if (!AchievementData.Instance.achi_left_1)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[20])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_IN_ONE_MINUTE:
                    if (!AchievementData.Instance.achi_pass_in_one_minute)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[21])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.PASS_IN_HALF_MINUTE:
                    if (!AchievementData.Instance.achi_pass_in_half_minute)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[22])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.HAVE_10000_COIN:
                    if (!AchievementData.Instance.achi_have_10000_coin)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Reads coinGetAll, which the claim handler also raises, so claiming other
                        // rewards advances this bar. For example, 2500 gives 25%.
                        unCompleteSprite.fillAmount = AchievementData.Instance.coinGetAll / 10000f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[23])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.COMPLETE_100:
                    if (!AchievementData.Instance.achi_complete_100)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // Progress comes from gameOverAll over a goal of 100 games; for example,
                        // 45 gives 45%.
                        unCompleteSprite.fillAmount = AchievementData.Instance.gameOverAll / 100f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[24])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.COST_TIME_36000:
                    if (!AchievementData.Instance.achi_cost_time_36000)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // 36000 equals 10 × 3600, which matches the "10 hours" in the description
                        // when gameTimeAll counts seconds. For example, 9000 gives 0.25, shown as
                        // 25%.
                        unCompleteSprite.fillAmount = AchievementData.Instance.gameTimeAll / 36000f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[25])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.COST_TIME_180000:
                    if (!AchievementData.Instance.achi_cost_time_180000)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // 180000 equals 50 × 3600. The same 9000 that shows 25% for the previous
                        // entry shows 5% here.
                        unCompleteSprite.fillAmount = AchievementData.Instance.gameTimeAll / 180000f;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[26])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                case AchievementData.LEVEL_TOP_10:
                    if (!AchievementData.Instance.achi_level_top_10)
                    {
                        icon2DSprite.sprite2D = Res.SpriteGet("AchievementList", "unknow", false);
                        unCompleteGo.gameObject.SetActive(true);
                        // The leaderboard goal has no counter here, so the bar stays at 0% until
                        // the flag is set.
                        unCompleteSprite.fillAmount = 0;
                    }
                    else if (!AchievementData.Instance.achi_achievement_get[27])
                    {
                        btnGetCoins.gameObject.SetActive(true);
                    }
                    else
                    {
                        completeLabel.gameObject.SetActive(true);
                    }
                    break;
                default:
                    break;
            }

            // Resizes the icon to the sprite picked above, which is either the entry icon or
            // "unknow", since the two may differ in size.
            icon2DSprite.MakePixelPerfect();
            // Always computed, though it is visible only when the progress group is active. The
            // "f0" format rounds to a whole percent; for example, a fill of 0.374 shows "37%".
            unCompleteLabel.text = (unCompleteSprite.fillAmount * 100f).ToString("f0") + "%";
        }



        private void OnBtnGetPress(GameObject go)
        {

        }

        private void OnBtnGetDragOut(GameObject go)
        {

        }

        /// <summary>
        /// Claims the reward in a fixed order: credit coins, add to the coin total, mark the slot
        /// claimed, refresh the row, then notify. The handler itself checks no flags. It relies on
        /// Intial showing the button only in the unclaimed state.
        /// </summary>
        private void OnBtnGetRelease(GameObject go)
        {

            // CoinReward is the value set by Initialize's switch for this index.
            PlayerData.Instance.Coins += CoinReward;
            // Also raises the total that the HAVE_10000_COIN progress bar reads, so claims count
            // towards that entry.
            AchievementData.Instance.coinGetAll += CoinReward;
            // Maps index to slot by subtracting one; for example, index 1 writes slot 0. An index
            // whose slot falls outside the collection throws when indexed.
            AchievementData.Instance.achi_achievement_get[AchievementIndex - 1] = true;
            // Refreshes before notifying, so listeners see the row already switched to its claimed
            // state.
            Intial();
            // A listener is optional, so the callback is invoked only when one is set.
            if (null != GetCoinsComplete)
            {
                GetCoinsComplete();
            }
        }
	}
}
