/*
 * Holds the board state: a four-by-sixteen grid of squares, thirty-two pieces and the side to
 * move. The constructor builds every square once and then calls Initialize, which puts each piece
 * on one of those shared square objects. Pieces point to their squares, but squares do not point
 * to pieces. MovePiece, HasPiece and GetSquarePiece find a square's occupant by scanning the piece
 * array and comparing squares by value, and a null square marks a captured piece. Ring and square
 * arguments count from 1, while array indices count from 0.
 */
namespace CChess
{
    public class CChessBoard
    {
        /// <summary>
        /// Indexed [ring - 1, square - 1]; each element is created once in the constructor and
        /// shared by reference with any piece standing on it.
        /// </summary>
        private CChessSquare[,] _squares;
        /// <summary>
        /// Slot id - 1 holds the piece with that id; Initialize fills all 32 slots, and captured
        /// pieces stay in the array with a null Square.
        /// </summary>
        private CChessPiece[] _pieces;
        /// <summary>
        /// Side to move; MovePiece rejects pieces of the other color and changes this after each
        /// accepted move.
        /// </summary>
        private CChessColors _current_move_color;
        
        public CChessBoard()
        {
            _pieces = new CChessPiece[Const.PIECES];
            
            _squares = new CChessSquare[Const.RINGS, Const.SQUARES];
            // Squares are numbered from 1, so _squares[0, 0] has Ring 1 and Square 1; MovePiece
            // subtracts 1 from its arguments and builds squares with the same numbering for its
            // null-move check.
            for(byte ring = 0; ring < Const.RINGS; ++ring)
                for(byte square = 0; square < Const.SQUARES; ++square)
                    _squares[ring, square] = new CChessSquare((byte)(ring + 1), (byte)(square + 1));

            _current_move_color = CChessColors.White;

            // Must run after the grid is filled, since AddPiece hands each piece a reference into
            // _squares.
            Initialize();
        }

        /// <summary>
        /// Returns the array itself, so writes through it change this board.
        /// </summary>
        public CChessSquare[,] Squares
        {
            get
            {
                return _squares;
            }
        }

        /// <summary>
        /// Returns the array itself, captured pieces included; a caller must test IsAlive before
        /// using a piece's Square.
        /// </summary>
        public CChessPiece[] Pieces
        {
            get
            {
                return _pieces;
            }
        }

        public CChessColors CurrentMoveColor
        {
            get
            {
                return _current_move_color;
            }
        }

        /// <summary>
        /// Takes a 1-based id; for example id 20 is stored in _pieces[19] with ID 20.
        /// </summary>
        private void AddPiece(int id, ChessPieceTypes type, CChessColors color, CChessSquare square)
        {
            _pieces[id - 1] = new CChessPiece((byte)id, type, color, square);
        }

        /// <summary>
        /// Builds new piece objects on the start squares and replaces the old ones;
        /// CurrentMoveColor is left as it is, so calling this mid-game keeps whichever side was to
        /// move.
        /// </summary>
        public void Initialize()
        {
            // In every ring, white occupies array indices 0, 1, 14 and 15, and black occupies 6 to
            // 9. Ring index 0 holds queens and kings, 1 bishops, 2 knights and 3 rooks.
            for(int id = 1; id <= Const.PIECES; ++id)
                switch(id)
                {
                    // white queen
                    case 1:
                    {
                        // Ids run eight per ring index: ids 1 to 8 use ring index 0, ids 9 to 16
                        // use ring index 1, and so on. For example, id 20 goes to _squares[2, 7],
                        // which is Ring 3, Square 8.
                        AddPiece(id, ChessPieceTypes.Queen, CChessColors.White, _squares[0, 0]);
                        break;
                    }
                    
                    // white pawn
                    case 2:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[0, 1]);
                        break;
                    }
                    
                    // black pawn
                    case 3:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[0, 6]);
                        break;
                    }
                    
                    // black queen
                    case 4:
                    {
                        AddPiece(id, ChessPieceTypes.Queen, CChessColors.Black, _squares[0, 7]);
                        break;
                    }
                    
                    // black king
                    case 5:
                    {
                        AddPiece(id, ChessPieceTypes.King, CChessColors.Black, _squares[0, 8]);
                        break;
                    }
                    
                    // black pawn
                    case 6:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[0, 9]);
                        break;
                    }
                    
                    // white pawn
                    case 7:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[0, 14]);
                        break;
                    }
                    
                    // white king
                    case 8:
                    {
                        AddPiece(id, ChessPieceTypes.King, CChessColors.White, _squares[0, 15]);
                        break;
                    }
                    
                    // white bishop
                    case 9:
                    {
                        AddPiece(id, ChessPieceTypes.Bishop, CChessColors.White, _squares[1, 0]);
                        break;
                    }
                    
                    // white pawn
                    case 10:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[1, 1]);
                        break;
                    }
                    
                    // black pawn
                    case 11:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[1, 6]);
                        break;
                    }
                    
                    // black bishop
                    case 12:
                    {
                        AddPiece(id, ChessPieceTypes.Bishop, CChessColors.Black, _squares[1, 7]);
                        break;
                    }
                    
                    // black bishop
                    case 13:
                    {
                        AddPiece(id, ChessPieceTypes.Bishop, CChessColors.Black, _squares[1, 8]);
                        break;
                    }
                    
                    // black pawn
                    case 14:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[1, 9]);
                        break;
                    }
                    
                    // white pawn
                    case 15:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[1, 14]);
                        break;
                    }
                    
                    // white bishop
                    case 16:
                    {
                        AddPiece(id, ChessPieceTypes.Bishop, CChessColors.White, _squares[1, 15]);
                        break;
                    }
                    
                    // white knight
                    case 17:
                    {
                        AddPiece(id, ChessPieceTypes.Knight, CChessColors.White, _squares[2, 0]);
                        break;
                    }
                    
                    // white pawn
                    case 18:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[2, 1]);
                        break;
                    }
                    
                    // black pawn
                    case 19:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[2, 6]);
                        break;
                    }
                    
                    // black knight
                    case 20:
                    {
                        AddPiece(id, ChessPieceTypes.Knight, CChessColors.Black, _squares[2, 7]);
                        break;
                    }
                    
                    // black knight
                    case 21:
                    {
                        AddPiece(id, ChessPieceTypes.Knight, CChessColors.Black, _squares[2, 8]);
                        break;
                    }
                    
                    // black pawn
                    case 22:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[2, 9]);
                        break;
                    }
                    
                    // white pawn
                    case 23:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[2, 14]);
                        break;
                    }
                    
                    // white knight
                    case 24:
                    {
                        AddPiece(id, ChessPieceTypes.Knight, CChessColors.White, _squares[2, 15]);
                        break;
                    }
                    
                    // white rook
                    case 25:
                    {
                        AddPiece(id, ChessPieceTypes.Rook, CChessColors.White, _squares[3, 0]);
                        break;
                    }
                    
                    // white pawn
                    case 26:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[3, 1]);
                        break;
                    }
                    
                    // black pawn
                    case 27:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[3, 6]);
                        break;
                    }
                    
                    // black rook
                    case 28:
                    {
                        AddPiece(id, ChessPieceTypes.Rook, CChessColors.Black, _squares[3, 7]);
                        break;
                    }
                    
                    // black rook
                    case 29:
                    {
                        AddPiece(id, ChessPieceTypes.Rook, CChessColors.Black, _squares[3, 8]);
                        break;
                    }
                    
                    // black pawn
                    case 30:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.Black, _squares[3, 9]);
                        break;
                    }
                    
                    // white pawn
                    case 31:
                    {
                        AddPiece(id, ChessPieceTypes.Pawn, CChessColors.White, _squares[3, 14]);
                        break;
                    }
                    
                    // white rook
                    case 32:
                    {
                        AddPiece(id, ChessPieceTypes.Rook, CChessColors.White, _squares[3, 15]);
                        break;
                    }
                }
        }

        /// <summary>
        /// Moves the piece with a 1-based id to 1-based ring square_ring and square square. An id
        /// outside 1 to 32, or a ring or square outside 1..4 and 1..16, ends in
        /// IndexOutOfRangeException. The piece must still be on the board, because the null-move
        /// check calls Equals on its Square.
        /// </summary>
        public void MovePiece(byte piece_id, byte square_ring, byte square)
        {
            // Checked first, so a request for the wrong side leaves the board untouched. Because
            // the mover's color must equal _current_move_color, the later color update always
            // hands the turn to the other side.
            if(_pieces[piece_id - 1].Color != _current_move_color)
                throw new System.Exception("It's not your turn right now.");
            
            // at the moment no check for castling and pair pass
            if(_pieces[piece_id - 1].Square.Equals(new CChessSquare(square_ring, square)))
                throw new System.Exception("Null move");

            // check the destination square for an existing piece which will be captured
            CChessPiece square_piece = GetSquarePiece(_squares[square_ring - 1, square - 1]);
            // The capture runs before the mover is placed. If it ran afterwards, GetSquarePiece
            // could return the mover itself as the first live piece on that square.
            if(null != square_piece)
                // capture
                square_piece.Square = null;

            // move
            _pieces[piece_id - 1].Square = _squares[square_ring - 1, square - 1];

            // set next move color
            _current_move_color = (_pieces[piece_id - 1].Color == CChessColors.White) ?
                CChessColors.Black : CChessColors.White;

            // promotion at 8,9, for white and 1,16 for black
            if(_pieces[piece_id - 1].Type == ChessPieceTypes.Pawn)
            {
                // Read after the move, so this is the destination square; its Square value is the
                // 1-based position within the ring.
                CChessSquare destination_square = _pieces[piece_id - 1].Square;
                CChessPiece moved_piece = _pieces[piece_id - 1];

                // Example: a white pawn arriving at Ring 2, Square 9 becomes a queen, and the Type
                // setter accepts a change from Pawn to Queen.
                if(((destination_square.Square == 8) || (destination_square.Square == 9)) &&
                    moved_piece.Color == CChessColors.White)
                    moved_piece.Type = ChessPieceTypes.Queen;

                // The two color tests exclude each other, so at most one promotion applies per
                // move.
                if(((destination_square.Square == 1) || (destination_square.Square == 16)) &&
                    moved_piece.Color == CChessColors.Black)
                    moved_piece.Type = ChessPieceTypes.Queen;
            }
        }

        /// <summary>
        /// Scans all 32 pieces in order; IsAlive is tested first, so Equals is never called on a
        /// captured piece's null Square.
        /// </summary>
        public bool HasPiece(CChessSquare square)
        {
            foreach(CChessPiece piece in _pieces)
                if(piece.IsAlive)
                    if(piece.Square.Equals(square))
                        return true;
            
            return false;
        }

        /// <summary>
        /// Same scan as HasPiece, but returns the first live piece found on the square, or null
        /// when there is none.
        /// </summary>
        public CChessPiece GetSquarePiece(CChessSquare square)
        {
            foreach(CChessPiece piece in _pieces)
                if(piece.IsAlive)
                    if(piece.Square.Equals(square))
                        return piece;

            return null;
        }
    };
};
