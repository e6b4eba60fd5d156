/*
 * Three named game states, Start, Playing and LevelClear, with no behaviour.
 */
namespace Assets.Scripts.Data
{
    public enum GameState
    {
        Start,
        Playing,
        LevelClear
    }
}
