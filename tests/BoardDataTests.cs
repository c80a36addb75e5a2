/*
 * Checks the chess model alone: each test drives a fresh start position, white to move, through
 * MovePiece(piece id, ring, square) and reads pieces and squares back. Pieces[id - 1] holds the
 * piece with that id, and rings and squares count from 1. Refusals are expected as plain Exception
 * objects carrying the message text, and the last tests cover square colour and equality, the
 * pawn-to-king guard on Type, and Range.
 */
using System;
using CChess;
using Xunit;

namespace Tests
{
    public class BoardDataTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so no test sees another's moves.
        /// </summary>
        private readonly CChessBoard _board = new CChessBoard();

        private static CChessSquare Square(byte ring, byte square)
        {
            return new CChessSquare(ring, square);
        }

        [Fact]
        public void A_new_board_has_its_32_pieces_on_their_start_squares_and_white_to_move()
        {
            Assert.Equal(32, _board.Pieces.Length);
            Assert.Equal(CChessColors.White, _board.CurrentMoveColor);
            CChessPiece queen = _board.GetSquarePiece(Square(1, 1));
            Assert.Equal((1, ChessPieceTypes.Queen, CChessColors.White), (queen.ID, queen.Type, queen.Color));
            // Id 29, at index 28, is the black rook on ring 4, square 9; square 2,3 is empty,
            // which HasPiece and GetSquarePiece report as false and null.
            CChessPiece rook = _board.GetSquarePiece(Square(4, 9));
            Assert.Equal((29, ChessPieceTypes.Rook, CChessColors.Black), (rook.ID, rook.Type, rook.Color));
            Assert.True(_board.HasPiece(Square(3, 16)));
            Assert.False(_board.HasPiece(Square(2, 3)));
            Assert.Null(_board.GetSquarePiece(Square(2, 3)));
        }

        [Fact]
        public void MovePiece_moves_and_passes_the_turn()
        {
            // Piece 2 is the white pawn on 1,2 and piece 3 the black pawn on 1,7, so the turn goes
            // white, black, white.
            _board.MovePiece(2, 1, 3);
            Assert.Equal(Square(1, 3), _board.Pieces[1].Square);
            Assert.False(_board.HasPiece(Square(1, 2)));
            Assert.Equal(CChessColors.Black, _board.CurrentMoveColor);
            _board.MovePiece(3, 1, 6);
            Assert.Equal(CChessColors.White, _board.CurrentMoveColor);
        }

        [Fact]
        public void Moves_out_of_turn_and_null_moves_are_refused_and_leave_board_and_turn()
        {
            // Assert.Throws matches the exact type, so the model must throw System.Exception
            // itself; piece 3 is black with white to move, and piece 2 already stands on 1,2.
            Exception out_of_turn = Assert.Throws<Exception>(() => _board.MovePiece(3, 1, 5));
            Assert.Equal("It's not your turn right now.", out_of_turn.Message);
            Exception null_move = Assert.Throws<Exception>(() => _board.MovePiece(2, 1, 2));
            Assert.Equal("Null move", null_move.Message);
            Assert.Equal(Square(1, 7), _board.Pieces[2].Square);
            Assert.Equal(Square(1, 2), _board.Pieces[1].Square);
            Assert.Equal(CChessColors.White, _board.CurrentMoveColor);
        }

        [Fact]
        public void A_piece_landing_on_another_captures_it()
        {
            // The white queen moves from 1,1 onto the black pawn on 1,7, and the taken pawn keeps
            // no square.
            _board.MovePiece(1, 1, 7);
            Assert.False(_board.Pieces[2].IsAlive);
            Assert.Null(_board.Pieces[2].Square);
            Assert.Same(_board.Pieces[0], _board.GetSquarePiece(Square(1, 7)));
            Assert.True(_board.HasPiece(Square(1, 7)));
            Assert.False(_board.HasPiece(Square(1, 1)));
        }

        [Fact]
        public void Pawns_promote_to_queen_on_their_promotion_squares_only()
        {
            // Colours alternate to satisfy the turn rule. White pawns promote on 1,8 and 3,9,
            // black ones on 2,16 and 1,1, while a white pawn on 2,7 and a black one on 1,9 stay
            // pawns, so square 9 promotes only white here.
            _board.MovePiece(2, 1, 8);
            Assert.Equal(ChessPieceTypes.Queen, _board.Pieces[1].Type);
            _board.MovePiece(11, 2, 16);
            Assert.Equal(ChessPieceTypes.Queen, _board.Pieces[10].Type);
            _board.MovePiece(10, 2, 7);
            Assert.Equal(ChessPieceTypes.Pawn, _board.Pieces[9].Type);
            _board.MovePiece(3, 1, 9);
            Assert.Equal(ChessPieceTypes.Pawn, _board.Pieces[2].Type);
            _board.MovePiece(18, 3, 9);
            Assert.Equal(ChessPieceTypes.Queen, _board.Pieces[17].Type);
            _board.MovePiece(6, 1, 1);
            Assert.Equal(ChessPieceTypes.Queen, _board.Pieces[5].Type);
        }

        [Fact]
        public void Square_colours_alternate_and_squares_equal_by_ring_and_number()
        {
            // These cases follow the parity of ring plus square: sums 2 and 4 give white, 3 gives
            // black.
            Assert.Equal(CChessColors.White, Square(1, 1).Color);
            Assert.Equal(CChessColors.Black, Square(1, 2).Color);
            Assert.Equal(CChessColors.Black, Square(2, 1).Color);
            Assert.Equal(CChessColors.White, Square(2, 2).Color);
            Assert.True(Square(3, 5).Equals(Square(3, 5)));
            Assert.False(Square(3, 5).Equals(Square(5, 3)));
            Assert.False(Square(3, 5).Equals(null));
            Assert.False(Square(3, 5).Equals("3,5"));
        }

        [Fact]
        public void Only_a_pawn_turning_king_is_refused()
        {
            CChessPiece pawn = new CChessPiece(1, ChessPieceTypes.Pawn, CChessColors.White, null);
            // Only pawn to king is refused, and the old type stays; once a knight, the piece may
            // become a king and then a pawn again.
            Assert.Equal("Invalid promotion", Assert.Throws<Exception>(() => pawn.Type = ChessPieceTypes.King).Message);
            Assert.Equal(ChessPieceTypes.Pawn, pawn.Type);
            pawn.Type = ChessPieceTypes.Knight;
            pawn.Type = ChessPieceTypes.King;
            pawn.Type = ChessPieceTypes.Pawn;
            Assert.Equal(ChessPieceTypes.Pawn, pawn.Type);
        }

        [Fact]
        public void Range_excludes_its_bounds_given_in_either_order()
        {
            // new Range(5, 2) keeps the same open interval as new Range(2, 5).
            foreach (Range<int> range in new[] { new Range<int>(2, 5), new Range<int>(5, 2) })
            {
                Assert.True(range.FitsInRange(3));
                Assert.False(range.FitsInRange(2));
                Assert.False(range.FitsInRange(5));
                Assert.False(range.FitsInRange(6));
                Assert.False(range.FitsInRange(1));
            }
        }
    }
}
