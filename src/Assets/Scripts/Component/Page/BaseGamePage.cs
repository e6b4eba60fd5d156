/*
 * Base page for game screens. Initialize stacks three equal-size, soft-clipped panels in a fixed
 * draw order, Show keeps the static Current pointing at the visible page, and Update hands every
 * frame to GameUpdate for subclasses to override.
 */
using Assets.Scripts.Util;
using UnityEngine;

namespace Assets.Scripts.Component.Page {
    public class BaseGamePage : PageBase {
        /// <summary>
        /// Holds the page most recently shown; calling Show(false) on any page resets it to null.
        /// </summary>
        public static BaseGamePage Current;
        public UIPanel backContainer;
        /// <summary>
        /// The new modifier hides the inherited gameContainer member, so code reaching this page
        /// through a PageBase reference gets the inherited member and not this panel.
        /// </summary>
        public new UIPanel gameContainer;
        public GameObject gameContainerGo;
        public UIPanel frontContainer;
        public override void Initialize() {
            base.Initialize();
            backContainer=gameObject.AddGo("BackContainer").AddComponent<UIPanel>();
            // Explicit start queues of 1000, 2000 and 4000 fix the draw order as back, then game,
            // then front, whatever the hierarchy order.
            backContainer.renderQueue=UIPanel.RenderQueue.StartAt;
            backContainer.startingRenderQueue=1000;
            backContainer.clipping=UIDrawCall.Clipping.SoftClip;
            // The clip region is centred on the panel origin and is 480 wide by 800 tall, the same
            // for all three panels.
            backContainer.baseClipRegion=new Vector4(0,0,480,800);
            gameContainer=gameObject.AddGo("gameContainer").AddComponent<UIPanel>();
            gameContainer.renderQueue=UIPanel.RenderQueue.StartAt;
            gameContainer.startingRenderQueue=2000;
            gameContainer.clipping=UIDrawCall.Clipping.SoftClip;
            gameContainer.baseClipRegion=new Vector4(0,0,480,800);
            frontContainer=gameObject.AddGo("frontContainer").AddComponent<UIPanel>();
            frontContainer.renderQueue=UIPanel.RenderQueue.StartAt;
            frontContainer.startingRenderQueue=4000;
            frontContainer.clipping=UIDrawCall.Clipping.SoftClip;
            frontContainer.baseClipRegion=new Vector4(0,0,480,800);
        }

        public virtual void IntialGame() {
            
        }

        public override void Show(bool dispaly) {
            base.Show(dispaly);
            if(dispaly)Current=this;
            else Current = null;
        }

        protected virtual void OnPauseRelease(GameObject go) {
 
        }

        protected virtual void OnPressed() {}
        protected virtual void OnMoved() {}
        protected virtual void OnReleased() {}
        /// <summary>
        /// Base Update is not called here, so per-frame game logic belongs in GameUpdate.
        /// </summary>
        protected override void Update() {
            GameUpdate();
        }
        protected virtual void GameUpdate() {}
    }
}
