/*
 * Tests the drawn board controls in a PluginWindow whose site is the test output folder. Each test
 * gets a fresh window and root canvas; Board builds a view over a new model board inside Run and
 * adds it to the loaded root, and PluginClock.Advance(0) completes the pending images download,
 * which fires OnLoad and places the pieces. Squares are read as Squares[ring - 1, square - 1] and
 * pieces as Pieces[id - 1], through each square's Path and through page points.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CChess.Controls;
using CircularChess;
using Xunit;
using static Browser.Browser;

namespace Tests
{
    public class ControlsTests : IDisposable
    {
        private readonly PluginWindow _window = new PluginWindow(AppContext.BaseDirectory);
        private readonly Canvas _root = new Canvas();
        /// <summary>
        /// Counts OnLoad events from every board the test builds.
        /// </summary>
        private int _loads;

        public ControlsTests()
        {
            _window.Load(_root);
        }

        public void Dispose()
        {
            _window.Close();
        }

        /// <summary>
        /// A board joined as the Page joins it: OnLoad handled, added to the loaded page.
        /// </summary>
        private CChessBoard Board(Color orientation, bool download = true)
        {
            CChessBoard board = null;
            _window.Run(delegate
            {
                board = new CChessBoard(orientation, 275, 100, new CChess.CChessBoard());
                board.OnLoad += delegate { _loads++; };
                _root.Children.Add(board);
            });
            // Tests pass download as false only to see the board before its pieces arrive.
            if (download)
                PluginClock.Advance(0);
            return board;
        }

        internal static Path Path(CChessSquare square)
        {
            // Single throws unless the square's canvas holds exactly one Path, so each lookup also
            // checks that.
            return ((Canvas)square.Root).Children.OfType<Path>().Single();
        }

        private static Point Center(CChessSquare square)
        {
            // Adds the square's Canvas.Left and Canvas.Top to its Center, giving its centre in the
            // board's canvas, the space in which GetSquare is given points.
            return new Point((double)square.GetValue(Canvas.LeftProperty) + square.Center().X, (double)square.GetValue(Canvas.TopProperty) + square.Center().Y);
        }

        [Fact]
        public void The_board_draws_64_squares_and_its_32_pieces_come_with_the_download()
        {
            CChessBoard board = Board(CChessBoard.white_color, false);
            // Four rings of 16 squares are drawn before the download; OnLoad waits for it.
            Assert.Equal(64, ((Canvas)board.Root).Children.OfType<CChessSquare>().Count(s => Path(s) != null));
            Assert.Equal(0, _loads);

            PluginClock.Advance(0);
            Assert.Equal(1, _loads);
            Assert.Equal(32, board.Squares.Cast<CChessSquare>().Count(s => s.HasPiece));
            Assert.Equal("white_queen.png", board.Squares[0, 0].Piece.Image.Source.OriginalString);
            Assert.Equal("black_king.png", board.Squares[0, 8].Piece.Image.Source.OriginalString);
            Assert.Equal("black_rook.png", board.Squares[3, 7].Piece.Image.Source.OriginalString);
            // Piece 32, named Piece32, stands on ring 4, square 16.
            Assert.Same(board.Pieces[31], board.Squares[3, 15].Piece);
            Assert.Equal("Piece32", board.Pieces[31].Name);
        }

        [Fact]
        public void MovePiece_moves_captures_and_a_promoted_pawn_shows_the_queen()
        {
            CChessBoard board = Board(CChessBoard.white_color);
            // White pawn 2 lands on ring 1, square 8, takes black queen 4, which leaves the visual
            // tree, and then shows the queen image.
            board.MovePiece(2, 1, 8);

            Assert.False(board.Squares[0, 1].HasPiece);
            Assert.Same(board.Pieces[1], board.Squares[0, 7].Piece);
            Assert.Same(board.Squares[0, 7], board.Pieces[1].Square);
            Assert.Equal("white_queen.png", board.Pieces[1].Image.Source.OriginalString);
            Assert.False(board.Pieces[3].IsAlive);
            Assert.Null(board.Pieces[3].Parent);
            Assert.Equal(CChess.CChessColors.Black, board.CurrentMoveColor);
        }

        [Fact]
        public void GetSquare_gives_the_square_under_a_point_in_either_orientation()
        {
            CChessBoard white = Board(CChessBoard.white_color);
            CChessBoard black = Board(CChessBoard.black_color);

            Assert.Same(white.Squares[0, 2], white.GetSquare(Center(white.Squares[0, 2])));
            Assert.Same(white.Squares[3, 11], white.GetSquare(Center(white.Squares[3, 11])));
            // The black view is turned by eight squares: square 3 has GraphicSquare 11, so white's
            // point for square 3 finds black's square 11 and white's square 9 finds black's square
            // 1; rings keep their place.
            Assert.Equal(11, black.Squares[0, 2].GraphicSquare);
            Assert.Same(black.Squares[0, 2], black.GetSquare(Center(black.Squares[0, 2])));
            Assert.Same(black.Squares[0, 10], black.GetSquare(Center(white.Squares[0, 2])));
            Assert.Same(black.Squares[2, 0], black.GetSquare(Center(white.Squares[2, 8])));
            // Both corners of the board area lie outside every ring.
            Assert.Null(white.GetSquare(new Point(0, 0)));
            Assert.Null(white.GetSquare(new Point(275, 275)));
        }

        [Fact]
        public void A_square_animates_its_piece_to_another_square_and_raises_MovingAnimationComplete()
        {
            CChessBoard board = Board(CChessBoard.white_color);
            CChessSquare from = board.Squares[0, 1], to = board.Squares[2, 5];
            int completed = 0;
            from.MovingAnimationComplete += delegate { completed++; };

            from.AnimatePieceToSquare(to);
            // The animation advances only with the clock.
            Assert.Equal(0, completed);
            PluginClock.Advance(0);

            Assert.Equal(1, completed);
            // from.Piece still holds the piece afterwards; its point 50,50 ends on the target's
            // centre to six decimals.
            Point piece_center = PagePoint(from.Piece, new Point(50, 50));
            Assert.Equal(PagePoint(to, to.Center()).X, piece_center.X, 6);
            Assert.Equal(PagePoint(to, to.Center()).Y, piece_center.Y, 6);
        }

        [Fact]
        public void Radius_and_InnerRadius_redraw_the_squares()
        {
            CChessBoard board = Board(CChessBoard.white_color);
            // Width follows as twice the radius, 600, and the outer ring's arcs are redrawn at
            // 300.
            board.Radius = 300;
            Assert.Equal(600, board.Width);
            Assert.Equal(300, board.Squares[3, 4].OuterRadius);
            Assert.Equal(300, ((ArcSegment)Path(board.Squares[3, 4]).Data.Figures[0].Segments[0]).Size.X);

            // With outer radius 300 and inner 140, each of the four rings is (300 - 140) / 4 = 40
            // wide, so ring 1 spans 140 to 180, and GetSquare follows the new geometry.
            board.InnerRadius = 140;
            Assert.Equal(140, board.Squares[0, 4].InnerRadius);
            Assert.Equal(180, board.Squares[0, 4].OuterRadius);
            Assert.Same(board.Squares[0, 4], board.GetSquare(Center(board.Squares[0, 4])));
        }

        [Fact]
        public void A_square_is_marked_unmarked_and_recoloured()
        {
            CChessSquare square = Board(CChessBoard.white_color).Squares[0, 1];
            square.MarkSelected();
            Assert.Equal(Colors.Cyan, ((SolidColorBrush)Path(square).Fill).Color);
            Assert.Equal(Colors.Green, ((SolidColorBrush)Path(square).Stroke).Color);
            square.UnmarkSelected();
            // Unmarking restores the square's own colour, black for ring 1, square 2, and a black
            // stroke.
            Assert.Equal(CChessBoard.black_color, ((SolidColorBrush)Path(square).Fill).Color);
            Assert.Equal(Colors.Black, ((SolidColorBrush)Path(square).Stroke).Color);
            square.ChangeBackgroundColor(Colors.Green);
            Assert.Equal(Colors.Green, ((SolidColorBrush)Path(square).Fill).Color);
        }

        [Fact]
        public void PlayerPicture_shows_its_text_and_selection()
        {
            PlayerPicture picture = new PlayerPicture();
            Rectangle border = (Rectangle)picture.FindName("border");
            picture.Text = "alice";
            Assert.Equal("alice", picture.Text);
            Assert.Equal(50, (double)((TextBlock)picture.FindName("player_name")).GetValue(Canvas.LeftProperty));
            Assert.Equal(100, border.Width);
            picture.SelectPlayer();
            // Selection is a 2-wide cyan border; unselecting sets the width back to 0.
            Assert.Equal(2, border.StrokeThickness);
            Assert.Equal(Colors.Cyan, ((SolidColorBrush)border.Stroke).Color);
            picture.UnselectPlayer();
            Assert.Equal(0, border.StrokeThickness);
        }

        [Fact]
        public void A_missing_images_zip_raises_DownloadFailed_with_a_message()
        {
            // An empty new temporary folder is the site, so images/images.zip is missing; the
            // window is never loaded, yet building the board starts the download, whose failure
            // comes out of Advance as an Exception naming the file.
            PluginWindow empty_site = new PluginWindow(System.IO.Directory.CreateTempSubdirectory().FullName);
            try
            {
                empty_site.Run(delegate { new CChessBoard(CChessBoard.white_color, 275, 100, new CChess.CChessBoard()); });
                Exception failed = Assert.Throws<Exception>(() => PluginClock.Advance(0));
                Assert.Contains("images/images.zip", failed.Message);
            }
            finally
            {
                empty_site.Close();
            }
        }
    }
}
