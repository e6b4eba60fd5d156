/*
 * Shows a boy or girl character that blinks through three frames on a random timer and plays a
 * random voice clip when pressed. Initialize builds the frame list, hands it to a FrameEle on the
 * same GameObject and routes that component's press and frame-complete callbacks back here. Update
 * counts down a random 3 to 10 second wait, sets a playback count and starts the frames.
 * FrameComplete then replays until the count runs out.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Util;
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Component.Element
{
    public class StepRoundyEle : MonoBehaviour
    {
        private string _type = string.Empty;

        private List<Sprite> spriteList;
        private FrameEle roundyFrameEle;
        private float winkTimeDelay;
        private float winkTimeDelayDefault;
        private int winkCount;
        private int soundIndex = 1;

        protected void Start()
        {
        }

        public void Initialize(string type, int depth)
        {
            _type = type;

            spriteList = new List<Sprite>();

            // Only the exact string "Roundy_Boy" selects the boy frames; any other value selects
            // the girl frames.
            if (_type == "Roundy_Boy")
            {
                spriteList.Add(Res.SpriteGet("MenuScreen", "bg_roundy_boy_0"));
                spriteList.Add(Res.SpriteGet("MenuScreen", "bg_roundy_boy_1"));
                spriteList.Add(Res.SpriteGet("MenuScreen", "bg_roundy_boy_2"));
            }
            else
            {
                spriteList.Add(Res.SpriteGet("MenuScreen", "bg_roundy_girl_0"));
                spriteList.Add(Res.SpriteGet("MenuScreen", "bg_roundy_girl_1"));
                spriteList.Add(Res.SpriteGet("MenuScreen", "bg_roundy_girl_2"));
            }


            roundyFrameEle = this.gameObject.AddComponent<FrameEle>();
            roundyFrameEle.Initialize(depth, spriteList, false, false);
            roundyFrameEle.OnPressedAction = OnPressed;
            roundyFrameEle.FrameCompleteAction = FrameComplete;
            roundyFrameEle.isComplete = true;

            winkTimeDelayDefault = UnityEngine.Random.Range(3f, 10f);
            winkTimeDelay = winkTimeDelayDefault;
            // The int overload of Random.Range excludes its upper bound, giving 2 or 3. Update
            // replaces this count before its first timed playback.
            winkCount = UnityEngine.Random.Range(2, 4);
        }

        /// <summary>
        /// With winkCount 2 the frames play, this drops it to 1 and replays, then drops it to 0 and
        /// stops. So the count set in Update is the number of playbacks.
        /// </summary>
        private void FrameComplete()
        {
            winkCount--;
            if (winkCount > 0)
            {
                roundyFrameEle.PlayStart(false);
            }
        }

        /// <summary>
        /// Nothing plays while CommonSetting has sound off. Each clip is a one-shot at the world
        /// origin.
        /// </summary>
        public void OnPressed()
        {
            if (_type == "Roundy_Boy")
            {
                if (CommonSetting.Instance.IsSound)
                {
                    // Picks 1, 2 or 3: 1 and 2 play "roundy1" or "roundy2", and 3 plays "select1".
                    // That format string has no placeholder, so soundIndex has no effect on it.
                    soundIndex = UnityEngine.Random.Range(1, 4);
                    if (soundIndex == 1 || soundIndex == 2)
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("roundy{0}", soundIndex)], new Vector3(0, 0, 0));
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("select1", soundIndex)], new Vector3(0, 0, 0));                        
                    }
                }
            }
            else
            {
                if (CommonSetting.Instance.IsSound)
                {
                    // Picks 1 or 2: 1 plays "rounie2" and 2 plays "select0".
                    soundIndex = UnityEngine.Random.Range(1, 3);
                    if (soundIndex == 1)
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("rounie{0}", "2")], new Vector3(0, 0, 0));
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(Res.AudioClips[string.Format("select0", soundIndex)], new Vector3(0, 0, 0));  
                    }
                }
            }
        }

        protected void Update()
        {
            if (winkTimeDelay > 0)
            {
                winkTimeDelay -= Time.deltaTime;
            }
            else
            {
                winkTimeDelayDefault = UnityEngine.Random.Range(3f, 10f);
                winkTimeDelay = winkTimeDelayDefault;
                // Gives 1 or 2 playbacks per blink, with a fresh 3 to 10 second wait before the
                // next one.
                winkCount = UnityEngine.Random.Range(1, 3);
                roundyFrameEle.PlayStart(false);
            }
        }
    }
}
