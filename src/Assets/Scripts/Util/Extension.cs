/*
 * Holds two plain record types for score entries, plus the static extension helpers the popups use
 * to build NGUI scenes in code. The AddGo overloads create or reparent GameObjects and fix their
 * layer. The AddUISprite, AddTTLabel and AddScrollView helpers create a GameObject through AddGo
 * and then add one configured widget, or add a panel and scroll view to the object they are given.
 * AddCollider sizes a 2D box collider from the widget, and the trigger helpers build on it to wire
 * NGUI event delegates.
 */
using UnityEngine;
using System;


public class BindingData
{
    public BindingData()
    {

    }

    public string DataId { get; set; }

    public string Score { get; set; }

    public string Rank { get; set; }

    public string Region { get; set; }

    public string Platform { get; set; }
}


public class ScoreData : IComparable<ScoreData>
{

    public ScoreData()
    {

    }

    public string userId { get; set; }

    public string playerName { get; set; }

    public float score { get; set; }

    public int rank { get; set; }

    public string region { get; set; }

    public string platform { get; set; }

    /// <summary>
    /// Orders by score, highest first. With this.score 10 against another score of 20,
    /// 20.CompareTo(10) gives 1, so the higher score sorts first. A null argument counts as equal.
    /// </summary>
    public int CompareTo(ScoreData scoreData)
    {
        return scoreData == null ? 0 : scoreData.score.CompareTo(score);
    }

}

namespace Assets.Scripts.Util
{
    /// <summary>
    /// GameObject 与 NGUI 控件的创建帮助方法
    /// </summary>
    public static class Extension
    {
        public static GameObject AddGo(this GameObject parent, string name, string layerName = null)
        {
            var go = new GameObject(name);
            // A null or empty layerName inherits the parent's layer; otherwise the named layer is
            // looked up.
            go.layer = string.IsNullOrEmpty(layerName) ? parent.layer : LayerMask.NameToLayer(layerName);
            go.transform.parent = parent.transform;
            // Position and scale are reset after parenting, so they are relative to the parent.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            return go;
        }

        /// <summary>
        /// Reparents an existing object, renames it, and moves it and all its descendants, inactive
        /// ones included, to the parent's layer. Its transform is not reset.
        /// </summary>
        public static GameObject AddGo(this GameObject parent, GameObject go, string name)
        {
            go.name = name;
            go.transform.parent = parent.transform;
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = parent.layer;
            }
            return go;
        }

        public static UI2DSprite AddUISprite(this GameObject parent, string name, Sprite sprite, int depth = 0, Vector3 pos = default(Vector3))
        {
            var uiSprite = parent.AddGo(name).AddComponent<UI2DSprite>();
            uiSprite.sprite2D = sprite;
            uiSprite.depth = depth;
            uiSprite.transform.localPosition = pos;
            return uiSprite;
        }

        /// <summary>
        /// Resolves the sprite by texture and sprite name through Res.SpriteGet before delegating.
        /// Callers that pass a Vector2 position get z = 0.
        /// </summary>
        public static UI2DSprite AddUISprite(this GameObject parent, string name, string textureName, string spriteName, int depth = 0, Vector3 pos = default(Vector3), bool isCurrentUICulture = false)
        {
            return parent.AddUISprite(name, Res.SpriteGet(textureName, spriteName, isCurrentUICulture), depth, pos);
        }

        /// <summary>
        /// Sliced variant: border sets the nine-slice margins, and size is truncated to whole
        /// pixels, so 10.9 becomes 10.
        /// </summary>
        public static UI2DSprite AddUISprite(this GameObject parent, string name, string textureName, string spriteName, int depth, Vector2 pos, Vector4 border, Vector2 size, bool isCurrentUICulture = false)
        {
            var uiSprite = parent.AddUISprite(name, textureName, spriteName, depth, pos, isCurrentUICulture);
            uiSprite.type = UIBasicSprite.Type.Sliced;
            uiSprite.border = border;
            uiSprite.width = (int)size.x;
            uiSprite.height = (int)size.y;
            return uiSprite;
        }

        public static UILabel AddTTLabel(this GameObject parent, string name, Font font, float fontSize, Vector3 pos = default(Vector3), int depth = 0,
            UILabel.Overflow overflow = UILabel.Overflow.ResizeFreely, NGUIText.Alignment alignment = NGUIText.Alignment.Automatic, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
        {
            var label = parent.AddGo(name).AddComponent<UILabel>();
            label.trueTypeFont = font;
            // The font size is truncated to an int.
            label.fontSize = (int)fontSize;
            label.depth = depth;
            label.overflowMethod = overflow;
            label.alignment = alignment;
            label.pivot = pivot;
            label.transform.localPosition = pos;
            return label;
        }

        public static UILabel AddTTLabel(this GameObject parent, string name, Font font, float fontSize, Vector3 pos, UIWidget.Pivot pivot)
        {
            return parent.AddTTLabel(name, font, fontSize, pos, 0, UILabel.Overflow.ResizeFreely, NGUIText.Alignment.Automatic, pivot);
        }

        /// <summary>
        /// Lets a component act as the parent by forwarding to its GameObject.
        /// </summary>
        public static UILabel AddTTLabel(this UnityEngine.Component parent, string name, Font font, float fontSize, Vector3 pos, int depth,
            UILabel.Overflow overflow, NGUIText.Alignment alignment, UIWidget.Pivot pivot)
        {
            return parent.gameObject.AddTTLabel(name, font, fontSize, pos, depth, overflow, alignment, pivot);
        }

        /// <summary>
        /// Adds the clipping panel and the scroll view to the given object itself, not to a child.
        /// The soft clip region is centered on the object's origin, so a size of 480×690 spans ±240
        /// by ±345.
        /// </summary>
        public static UIPanel AddScrollView(this GameObject go, Vector2 size, int depth)
        {
            var panel = go.AddComponent<UIPanel>();
            panel.depth = depth;
            panel.clipping = UIDrawCall.Clipping.SoftClip;
            panel.baseClipRegion = new Vector4(0, 0, size.x, size.y);
            go.AddComponent<UIScrollView>();
            return panel;
        }

        /// <summary>
        /// Adds a BoxCollider2D only when none exists, so repeated calls keep a single collider.
        /// The collider takes the widget's width and height when a UIWidget is present and keeps
        /// its default size otherwise.
        /// </summary>
        public static T AddCollider<T>(this T component) where T : UnityEngine.Component
        {
            if (component.GetComponent<BoxCollider2D>() == null)
            {
                var widget = component.GetComponent<UIWidget>();
                var box = component.gameObject.AddComponent<BoxCollider2D>();
                if (widget != null)
                {
                    box.size = new Vector2(widget.width, widget.height);
                }
            }
            return component;
        }

        /// <summary>
        /// Each call adds a new UIEventTrigger, so calling it twice on one object leaves two
        /// triggers.
        /// </summary>
        public static T AddClickTrigger<T>(this T component, EventDelegate click) where T : UnityEngine.Component
        {
            component.AddCollider().gameObject.AddComponent<UIEventTrigger>().onClick.Add(click);
            return component;
        }

        public static T AddPressDragOutReleaseTrigger<T>(this T component, EventDelegate press, EventDelegate dragOut, EventDelegate release) where T : UnityEngine.Component
        {
            var trigger = component.AddCollider().gameObject.AddComponent<UIEventTrigger>();
            trigger.onPress.Add(press);
            trigger.onDragOut.Add(dragOut);
            trigger.onRelease.Add(release);
            return component;
        }
    }
}
