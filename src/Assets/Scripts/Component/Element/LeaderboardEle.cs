/*
 * Builds one leaderboard row from a ScoreData. The row has a 480×74 background that also scrolls
 * its scroll view, a divider line, and a rank label with a star for ranks 1–3. It also holds a
 * default avatar under a white mask, which a Facebook picture can cover, plus a left-aligned name
 * and a right-aligned score. UpdateScore rewrites the rank, star, name and score of an existing
 * row, so Initialize must run first. The press handlers tint the background unless the row is the
 * player's own.
 */
using Assets.Scripts.Util;
using System;
using System.Globalization;

using UnityEngine;

namespace Assets.Scripts.Component.Element
{

    //生成排行榜一行信息
    public class LeaderboardEle : MonoBehaviour

    {
        /// <summary>
        /// Colours are given as hex byte components divided by 0xff into Unity's 0–1 range.
        /// </summary>
        private static readonly Color NormalColor = new Color(1, 1, 1);
        private static readonly Color LightColor = new Color(0x6a / (float)0xff, 0xc0 / (float)0xff, 0x107 / (float)0xff);
        private static readonly Color MeColor = new Color(0x78 / (float)0xff, 0xcb / (float)0xff, 0x1e / (float)0xff);
        private static readonly Color TopFontColor = new Color(0xe6 / (float)0xff, 0xd3 / (float)0xff, 0x0e / (float)0xff);

        private static readonly Color NormalRankFontColor = new Color(1, 1, 1, 1);
        private static readonly Color NormalNameFontColor = new Color(1, 1, 1, 1);
        private static readonly Color NormalScoreFontColor = new Color(0xe6 / (float)0xff, 0xd3 / (float)0xff, 0x0e / (float)0xff, 1f);
        private static readonly Color SelectFontColor = new Color(1, 1, 1);

        /// <summary>
        /// Set only when Initialize gets isMe = true; it keeps the press handlers from recolouring
        /// this row.
        /// </summary>
        public bool IsMe;
        public ScoreData Score;

        private UI2DSprite bg;
        private UI2DSprite bgBottom;
        private UILabel rankLabel;
        private UI2DSprite rankUISprite;
        private UI2DSprite avatarSprite;
        private UILabel nameLabel;
        private UILabel scoreLabel;

        protected void Start()
        {
        }

        /// <summary>
        /// 一行初始化
        /// </summary>
        public void Initialize(ScoreData score, bool isMe = false)
        {
            var n = score.rank;

            Score = score;
            // The background has no sprite; its width and height are set on the widget.
            bg = gameObject.AddUISprite("UISprite", (Sprite)null, 2, new Vector2(0f, 0f));
            bg.GetComponent<UIWidget>().width = 480;
            bg.GetComponent<UIWidget>().height = 74;
            // Dragging the row scrolls the parent view; the collider lets the row receive touches.
            bg.gameObject.AddComponent<UIDragScrollView>().AddCollider<UIDragScrollView>();

            // Only the player's own row gets the highlight colour.
            if (isMe)
            {
                IsMe = isMe;
                bg.color = MeColor; 
            }

            // The y of -36 places the divider just inside the bottom of the 74-high background,
            // whose half-height is 37.
            bgBottom = gameObject.AddUISprite("bgBottom", Res.SpriteGet("leaderboard", "line_leaderboard"), 102, new Vector2(0f, -40 + 4));

            rankLabel = gameObject.AddTTLabel("RankLabel", Res.Arial, 40, new Vector2(0f, 0f), UIWidget.Pivot.Center);
            rankLabel.fontStyle = FontStyle.Bold;
            rankLabel.pivot = UIWidget.Pivot.Center;
            rankLabel.color = Color.black;
            // Invariant culture formats the rank the same on every device locale.
            rankLabel.text = score.rank.ToString(CultureInfo.InvariantCulture);

            rankLabel.transform.localPosition = new Vector3(-206f, -2.1f, 0);

                // Any rank of 3 or less, including 0 or negatives, gets the gold colour.
                if (n <= 3)
                {
                    rankLabel.color = TopFontColor;
                }
                else
                {
                    rankLabel.color = NormalRankFontColor;
                }
            
            rankUISprite = gameObject.AddUISprite("rankUISprite", "leaderboard", "star", 2);
            rankUISprite.gameObject.transform.localPosition = new Vector3(-181, 14.9f, 0);
            rankUISprite.color = new Color(0xe6 / (float)0xff, 0xd3 / (float)0xff, 0x0e / (float)0xff, 1f);

            if (n <= 3)
            {
                rankUISprite.gameObject.SetActive(true);
            }
            else
            {
                rankUISprite.gameObject.SetActive(false);
            }


            // The 65×65 mask sits behind the 64×64 avatar, so it shows as a thin border.
            UI2DSprite bgMask = gameObject.AddUISprite("bgMask", "TRoot", "white10_10", 0, new Vector2(-124f, 2f), Vector2.zero, new Vector2(65f, 65f));
            bgMask.color = new Color(1f, 1f, 1f, 1f);
            bgMask.transform.localPosition = new Vector3(-127f - 0.4f, 2f, 0);

            avatarSprite = bgMask.gameObject.AddUISprite("AvatarSprite", "TRoot", "defaultAvatar", 2);
            avatarSprite.width = 64;
            avatarSprite.height = 64;

            // userId is read as "provider:id"; for example, "facebook:123" fetches id "123".
            // Strings with more or fewer colons, or another provider, keep the default avatar.
            if (!string.IsNullOrEmpty(score.userId))
            {
                string[] values = score.userId.Split(':');
                if (values.Length == 2 && string.Equals(values[0], Soomla.Profile.Provider.FACEBOOK.ToString(),StringComparison.InvariantCultureIgnoreCase))
                {
                    // The callback stacks a UITexture over the default avatar, using a new
                    // material per call with the Unlit/Transparent Colored shader.
                    Social.CacheAvatar(Soomla.Profile.Provider.FACEBOOK, values[1], (string profileId, Texture2D avatar) =>
                    {                       
                        var fbAvatar = NGUITools.AddWidget<UITexture>(avatarSprite.gameObject);                    
                       fbAvatar.material=new Material(Shader.Find("Unlit/Transparent Colored")){mainTexture = avatar} ;                      
                       var widget = fbAvatar.GetComponent<UIWidget>();
                        // Matches the default avatar's 64×64 size.
                        widget.height = widget.width = 64;                     
                    }
                    );
                }
            }

            nameLabel = gameObject.AddTTLabel("NameLabel", Res.Arial, 26, new Vector2(-88, 0), UIWidget.Pivot.Left);
            nameLabel.fontStyle = FontStyle.Bold;
            nameLabel.pivot = UIWidget.Pivot.Left;
            nameLabel.color = NormalNameFontColor;
            nameLabel.text = score.playerName;
            // The extra 8.4 units nudge the left-aligned name right of its anchor.
            nameLabel.transform.localPosition = new Vector3(-88 + 8.4f, 0f, 0);

            scoreLabel = gameObject.AddTTLabel("ScoreLabel", Res.Arial, 24, new Vector2(200, 0), UIWidget.Pivot.Right);
            scoreLabel.fontStyle = FontStyle.Bold;
            scoreLabel.color = NormalScoreFontColor;
            scoreLabel.text = score.score.ToString(CultureInfo.InvariantCulture);
            // The right-pivot score sits 13.8 units past its anchor of 200.
            scoreLabel.transform.localPosition = new Vector3(200 + 13.8f, 0, 0);
        }

        /// <summary>
        /// The rank colour set by Initialize stays; for ranks above 3 only alpha drops to about
        /// 0.63, and the star follows the new rank.
        /// </summary>
        public void UpdateScore(ScoreData score, bool isMe = false)
        {
            Score = score;
            rankLabel.text = score.rank.ToString(CultureInfo.InvariantCulture);

            if (Score.rank <= 3)
            {
                rankLabel.alpha = 1f;
                rankUISprite.gameObject.SetActive(true);
            }
            else
            {
                rankLabel.alpha = 0.6313726f;
                rankUISprite.gameObject.SetActive(false);
            }

            nameLabel.text = score.playerName;
            scoreLabel.text = score.score.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Press tints with LightColor; drag-out and release restore NormalColor. The player's own
        /// row keeps MeColor.
        /// </summary>
        private void OnPressed()
        {
            if (IsMe)
            {
                return;
            }
            bg.color = LightColor;
        }

        private void OnDragOuted()
        {
            if (IsMe)
            {
                return;
            }
            bg.color = NormalColor;
        }

        private void OnReleased()
        {
            if (IsMe)
            {
                return;
            }
            bg.color = NormalColor;
        }

    }

}
