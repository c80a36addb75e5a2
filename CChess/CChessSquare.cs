/*
 * Defines the two colors and a fixed ring-and-square coordinate with a checkerboard color and
 * value-based equality. Squares built separately therefore compare equal when their numbers match.
 */
namespace CChess
{
    public enum CChessColors : byte
    {
        /// <summary>
        /// Starts at 1, so 0 is no named color.
        /// </summary>
        White = 1,
        Black
    };

    public class CChessSquare
    {
        private byte _ring;
        private byte _square;

        public CChessSquare(byte ring, byte square)
        {
            _ring = ring;
            _square = square;
        }

        public byte Ring
        {
            get
            {
                return _ring;
            }
        }

        public byte Square
        {
            get
            {
                return _square;
            }
        }

        /// <summary>
        /// Ring and square numbers of the same parity give White: Ring 1, Square 1 is White and
        /// Ring 1, Square 2 is Black, so neighbours alternate both within a ring and across rings.
        /// </summary>
        public CChessColors Color
        {
            get
            {
                if((_ring % 2) == 0)
                    // even
                    if((_square % 2) == 0)
                        return CChessColors.White;
                    else
                        return CChessColors.Black;
                else
                    // odd
                    if((_square % 2) == 0)
                        return CChessColors.Black;
                    else
                        return CChessColors.White;
            }
        }

        /// <summary>
        /// Compares numbers, not identity, so the new CChessSquare that MovePiece builds matches
        /// the grid's instance with the same ring and square.
        /// </summary>
        public override bool Equals(object right_hand)
        {
            if(null == right_hand)
                return false;
            
            if(object.ReferenceEquals(this, right_hand))
                return true;

            CChessSquare square = right_hand as CChessSquare;
            if(null == square)
                return false;

            return (_square == square.Square) && (_ring == square.Ring);
        }

        // Equal squares hash alike, from the same ring and square numbers.
        public override int GetHashCode()
        {
            // A byte square fits in the low 8 bits, so the ring and square parts never overlap:
            // Ring 2, Square 5 gives 517.
            return (_ring << 8) | _square;
        }
    };
};
