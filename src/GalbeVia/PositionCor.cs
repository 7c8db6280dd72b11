/*
 * Holds a mutable integer x, y pair as a value type, so every assignment copies both fields.
 */
namespace GalbeVia
{
    public struct PositionCor
    {
        public PositionCor(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
        public PositionCor(PositionCor Pos)
        {
            x = Pos.x;
            y = Pos.y;
        }

        public int x;
        public int y;
    }

}
