/*
 * Gives the layer names as string constants, and being const, their values are compiled into each
 * caller.
 */
namespace Assets.Scripts.Scene
{
    /// <summary>
    /// 层名，同时也是贴图目录名
    /// </summary>
    public static class LayerType
    {
        public const string UI = "UI";
        public const string Background = "Background";
        public const string MenuScreen = "MenuScreen";
    }
}
