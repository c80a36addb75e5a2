/*
 * Board size and piece count used by the board's arrays and loops.
 */
namespace CChess
{
    public class Const
    {
        public const byte RINGS = 4;
        public const byte SQUARES = 16;
        public const byte PIECES = 32;
        public const double SQUARE_ANGLE = System.Math.PI / 8;
    };
};
