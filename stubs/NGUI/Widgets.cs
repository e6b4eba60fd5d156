// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UIBasicSprite, UI2DSprite, UITexture, UILabel, UIPanel,
// UIDrawCall, UIRoot, UIScrollView, UIDragScrollView, UIFont, NGUIText, NGUITools, RealTime): they hold their values
// and draw nothing. A label's size follows its text and font size.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public virtual int width { get; set; } = 100;
    public virtual int height { get; set; } = 100;
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    public Type type;
    public FillDirection fillDirection;
    public float fillAmount = 1f;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
    public Vector4 border;

    /// <summary>
    /// Does nothing here; NGUI resizes the sprite to its source's pixel size.
    /// </summary>
    public void MakePixelPerfect() { }
}

public class UITexture : UIBasicSprite
{
    public Material material;
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public string text = string.Empty;
    public Font trueTypeFont;
    public int fontSize = 16;
    public FontStyle fontStyle;
    public Overflow overflowMethod;
    public NGUIText.Alignment alignment;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public int spacingX, spacingY;
    /// <summary>
    /// Only the getter is overridden, so a width set on a label changes nothing that is read back;
    /// in NGUI, a set width bounds the text unless overflowMethod is ResizeFreely.
    /// </summary>
    public override int width { get { return text.Length * fontSize / 2; } }
    public override int height { get { return (text.Split('\n').Length) * fontSize; } }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }

    public RenderQueue renderQueue;
    public int startingRenderQueue = 3000;
    public int depth;
    public UIDrawCall.Clipping clipping;
    public Vector4 baseClipRegion;

    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();
    public int manualWidth = 480, manualHeight = 800;
    public bool fitWidth, fitHeight;

    protected void Awake() { list.Add(this); }
    protected void OnDestroy() { list.Remove(this); }
}

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public float momentumAmount = 35f;
    public bool disableDragIfFits;
    public Vector2 dragAmount { get; private set; }

    /// <summary>
    /// Only stores the amounts here; NGUI's version also moves the scroll view's content to match.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(x, y); }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIFont : Object { }

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class NGUITools
{
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        var child = new GameObject(typeof(T).Name) { layer = go.layer };
        child.transform.parent = go.transform;
        child.transform.localPosition = Vector3.zero;
        return child.AddComponent<T>();
    }
}

public static class RealTime
{
    public static float time { get { return Time.time; } }
}
