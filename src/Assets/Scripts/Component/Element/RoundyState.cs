/*
 * Six named states, from Normal through UndoMove, with no behaviour.
 */
namespace Assets.Scripts.Component.Element
{
    public enum RoundyState
    {
        Normal,
        FallStart,
        Fall,
        MoveToLeft,
        UndoScale,
        UndoMove
    }
}
