/*
 * Defines the piece kinds, a generic two-bound comparison helper and the piece object that the
 * board moves around. A piece keeps its id, kind, color and current square, and a null square
 * means it has been captured, which IsAlive reports. The board promotes pawns through the Type
 * setter.
 */
using System;

namespace CChess
{
    /// <summary>
    /// Values start at 1, so default(ChessPieceTypes), which is 0, matches no named kind.
    /// </summary>
    public enum ChessPieceTypes : byte
    {
        Pawn = 1,
        King,
        Queen,
        Rook,
        Knight,
        Bishop
    };

    /// <summary>
    /// Holds two bounds in either order; the non-generic IComparable constraint is what lets
    /// FitsInRange call CompareTo on T.
    /// </summary>
    public class Range<T> where T: System.IComparable
    {
        private T _val1;
        private T _val2;

        /// <summary>
        /// Leaves both bounds at default(T); for a reference type they are null, and FitsInRange
        /// would then throw when it calls CompareTo on them.
        /// </summary>
        public Range()
        {}

        public Range(T val1, T val2)
        {
            _val1 = val1;
            _val2 = val2;
        }

        public T Val1
        {
            get
            {
                return _val1;
            }

            set
            {
                _val1 = value;
            }
        }

        public T Val2
        {
            get
            {
                return _val2;
            }

            set
            {
                _val2 = value;
            }
        }

        /// <summary>
        /// True only for values strictly between the bounds, whichever bound is larger. Range(3, 7)
        /// and Range(7, 3) both accept 5 and reject 3 and 7, and equal bounds accept nothing.
        /// </summary>
        public bool FitsInRange(T val)
        {
            if(_val1.CompareTo(_val2) <= 0)
            {
                if((val.CompareTo(_val2) < 0) && (val.CompareTo(_val1) > 0))
                    return true;
                else
                    return false;
            }
            else
            {
                if((val.CompareTo(_val1) < 0) && (val.CompareTo(_val2) > 0))
                    return true;
                else
                    return false;
            }
        }
    };

    public class CChessPiece
    {
        private byte _id;
        private ChessPieceTypes _type;
        private CChessSquare _square;
        private CChessColors _color;

        /// <summary>
        /// Blocks construction without arguments, so every piece gets an id, type, color and
        /// square.
        /// </summary>
        private CChessPiece()
        {}

        public CChessPiece(byte id, ChessPieceTypes type, CChessColors color, CChessSquare square)
        {
            _id = id;
            _type = type;
            _color = color;
            _square = square;
        }

        public byte ID
        {
            get
            {
                return _id;
            }
        }

        public ChessPieceTypes Type
        {
            get
            {
                return _type;
            }

            set
            {
                // Throws only when the piece is currently a pawn and the new type is King; every
                // other change, including Pawn to Queen as in MovePiece, is accepted.
                if((_type != ChessPieceTypes.Pawn) || (value != ChessPieceTypes.King) || ((value == ChessPieceTypes.Pawn)))
                    _type = value;
                else
                    throw new System.Exception("Invalid promotion");
            }
        }

        public CChessColors Color
        {
            get
            {
                return _color;
            }
        }

        /// <summary>
        /// False once the board has set Square to null on capture.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                return !(null == _square);
            }
        }

        public CChessSquare Square
        {
            get
            {
                return _square;
            }

            // Not validated; the board assigns a shared square from its grid, or null to capture
            // the piece.
            set
            {
                _square = value;
            }
        }
    };
};
