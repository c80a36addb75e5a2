using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Browser.Net;
using System.Windows.Controls;
using System.Windows.Media;
using CChess.Controls;
using CircularChess.CChessProxy;
using Xunit;
using static Browser.Browser;

namespace Tests
{
    /// <summary>
    /// The Page as the browser stand-in loads it, one window a player.
    /// </summary>
    public class PageTests : IDisposable
    {
        /// <summary>
        /// Ring 1 at the start, squares 1 to 16.
        /// </summary>
        private const string start_ring_1 = "  ring 1: Q P . . . . p q k p . . . . P K";
        private readonly Browser.Browser _browser = new Browser.Browser();

        public void Dispose()
        {
            // Screen() lists each open window by its [side] tag, so only open windows are closed.
            foreach (string side in new[] { "white", "black" })
                if (_browser.Screen().Contains("[" + side + "]"))
                    _browser.Execute("close " + side);
        }

        private string Screen(string side)
        {
            return _browser.Screen(side);
        }

        private void Run(params string[] commands)
        {
            foreach (string command in commands)
                _browser.Execute(command);
        }

        private Point PieceAt(string side, byte piece_id)
        {
            CChessPiece piece = Board(_browser.Window(side)).Pieces[piece_id - 1];
            return PagePoint(piece, new Point(0, 0));
        }

        [Fact]
        public void The_page_loads_names_board_Ready_and_the_side_to_move_and_rebuilds_on_reload()
        {
            Run("login white alice");
            Assert.StartsWith("[white] Ready.\n  you: alice *   opponent: Waiting for someone to join.\n" + start_ring_1 + "\n  ring 2: B P", Screen("white").Replace("\r", ""));
            Image[] tiles = ((Canvas)_browser.Window("white").Root).Children.OfType<Image>().ToArray();
            Assert.Equal(24, tiles.Length);
            // The 24 wood tiles sit at ZIndex -1, below the board.
            Assert.All(tiles, t => Assert.Equal((-1, "images/wood7.jpg"), ((int)t.GetValue(Canvas.ZIndexProperty), t.Source.OriginalString)));

            Run("login black bob", "wait 5");
            Assert.Contains("you: alice *   opponent: bob\n", Screen("white").Replace("\r", ""));
            Run("drag white 2 1 3", "wait 5", "drag black 3 1 5", "wait 5");
            string before = Screen("white");
            // After pawn 2 to 1,3 and black pawn 3 to 1,5, a reload rebuilds names, board and turn
            // exactly.
            Run("reload white");
            Assert.Equal(before, Screen("white"));
            Assert.Contains("  ring 1: Q . P . p . . q k p", before);
        }

        // Answers the opponent; the player lookup fails, so the board is never built.
        public class OpponentOnlyService
        {
            public CChessGamesPlayers GetOpponent() { return new CChessGamesPlayers() { player_nick = "bob" }; }
        }

        [Fact]
        public void The_move_poll_waits_for_the_board()
        {
            // The page's calls to CChessService.svc now reach this object, and the failure comes
            // out of the first clock step.
            SoapHttpClientProtocol.RegisterService("CChessService.svc", new OpponentOnlyService());
            PluginWindow window = new PluginWindow(AppContext.BaseDirectory);
            try
            {
                window.Load("Page.xaml");
                Assert.Throws<WebException>(() => PluginClock.Advance(0));
                // Four more seconds, enough for the move poll in the other tests, pass without an
                // exception and still build no board.
                PluginClock.Advance(4000);
                Assert.Null(Board(window));
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void Drags_land_on_the_square_in_both_orientations_and_show_in_the_other_window()
        {
            Run("login white alice", "login black bob", "wait 5", "drag white 2 1 3");
            Assert.Contains("  ring 1: Q . P . . . p q", Screen("white"));
            Run("wait 5");
            Assert.Contains("  ring 1: Q . P . . . p q", Screen("black"));

            // Black's view is turned by eight squares, its square 1 having GraphicSquare 9, so
            // black's drag also checks the mapping of pointer to square in that orientation.
            Assert.Equal(9, Board(_browser.Window("black")).Squares[0, 0].GraphicSquare);
            // Black pawn 27 goes to 4,5; the mover sees it at once, the other window after a wait.
            Run("drag black 27 4 5");
            Assert.Contains("  ring 4: R P . . p . . r r p", Screen("black"));
            Run("wait 5");
            Assert.Contains("  ring 4: R P . . p . . r r p", Screen("white"));
        }

        [Fact]
        public void The_square_under_the_pointer_is_marked_while_dragging()
        {
            Run("login white alice");
            PluginWindow window = _browser.Window("white");
            CChessBoard board = Board(window);
            CChessSquare target = board.Squares[1, 4];
            // Pressing pawn 2 at its point 50,50 marks its own square, 1,2.
            window.Press(board.Pieces[1], PagePoint(board.Pieces[1], new Point(50, 50)));
            Assert.Equal(Colors.Cyan, ((SolidColorBrush)ControlsTests.Path(board.Squares[0, 1]).Fill).Color);
            window.Move(PagePoint(target, target.Center()));
            Assert.Equal(Colors.Cyan, ((SolidColorBrush)ControlsTests.Path(target).Fill).Color);
            // The mark follows the pointer, the square left behind gets its own colour back, and
            // the release clears the last mark.
            Assert.Equal(board.Squares[0, 1].Color, ((SolidColorBrush)ControlsTests.Path(board.Squares[0, 1]).Fill).Color);
            window.Release(PagePoint(target, target.Center()));
            Assert.Equal(target.Color, ((SolidColorBrush)ControlsTests.Path(target).Fill).Color);
        }

        [Fact]
        public void A_capturing_pawn_promotes_and_the_taken_piece_leaves_both_boards()
        {
            // Pawn 2 takes black queen 4 on 1,8 and becomes a queen; the taken piece also leaves
            // black's visual tree.
            Run("login white alice", "login black bob", "wait 5", "drag white 2 1 8", "wait 5");
            Assert.Contains("  ring 1: Q . . . . . p Q k p", Screen("white"));
            Assert.Contains("  ring 1: Q . . . . . p Q k p", Screen("black"));
            Assert.Null(Board(_browser.Window("black")).Pieces[3].Parent);
        }

        [Fact]
        public void The_opponents_move_arrives_by_polling_and_the_highlight_passes()
        {
            Run("login white alice", "login black bob", "wait 5", "drag white 2 1 3");
            // The mover passes the star at once; black keeps the old board and star until its
            // poll, inside the four-second wait.
            Assert.Contains("you: alice   opponent: bob *", Screen("white"));
            Assert.Contains("you: bob   opponent: alice *", Screen("black"));
            Assert.Contains(start_ring_1, Screen("black"));
            Run("wait 4");
            Assert.Contains("you: bob *   opponent: alice", Screen("black"));
            Assert.Contains("  ring 1: Q . P", Screen("black"));
            Run("drag black 3 1 5", "wait 4");
            Assert.Contains("you: alice *   opponent: bob", Screen("white"));
            Assert.Contains("  ring 1: Q . P . p . . q", Screen("white"));
        }

        [Fact]
        public void An_opponent_who_left_is_shown_as_gone()
        {
            // Ten seconds after black closes, white still shows bob; by twenty it shows the
            // departure.
            Run("login white alice", "login black bob", "wait 5", "close black", "wait 10");
            Assert.Contains("opponent: bob\n", Screen("white").Replace("\r", ""));
            Run("wait 10");
            Assert.Contains("opponent: bob has left.", Screen("white"));
        }

        [Fact]
        public void Drops_off_the_board_before_an_opponent_or_with_the_opponents_piece_snap_back()
        {
            Run("login white alice");
            // Page point of piece 2's corner before any drag, to compare after each snap-back.
            Point start = PieceAt("white", 2);
            // With no opponent yet the drop is not made: the piece returns and ring 1 stays as it
            // was.
            Run("drag white 2 1 3");
            Assert.Equal(start, PieceAt("white", 2));
            Assert.Contains(start_ring_1, Screen("white"));

            Run("login black bob", "wait 5");
            // A drop at page point 5,5, outside the rings, also returns the piece.
            _browser.Drag("white", 2, new Point(5, 5));
            Assert.Equal(start, PieceAt("white", 2));
            // Piece 3 is black's: white gets no message, keeps the turn, and black's screen stays
            // at the start.
            Run("drag white 3 1 5");
            Assert.Contains("[white] Ready.", Screen("white"));
            Assert.Contains(start_ring_1, Screen("white"));
            Assert.Contains("you: alice *", Screen("white"));
            Run("wait 5");
            Assert.Contains(start_ring_1, Screen("black"));
        }

        [Fact]
        public void Drops_out_of_turn_or_on_the_own_square_show_the_boards_message_and_snap_back()
        {
            Run("login white alice", "login black bob", "wait 5");
            Point start = PieceAt("black", 3);
            // The model's messages reach the status line, the piece returns, and neither screen
            // changes.
            Run("drag black 3 1 5");
            Assert.Contains("[black] It's not your turn right now.", Screen("black"));
            Assert.Equal(start, PieceAt("black", 3));
            Run("drag white 2 1 2");
            Assert.Contains("[white] Null move", Screen("white"));
            Assert.Contains(start_ring_1, Screen("white"));
            Assert.Contains(start_ring_1, Screen("black"));
        }
    }
}
