/*
 * Runs the game page: it tiles a background, asks a web service for the local player and the
 * opponent, rebuilds the board from the stored move history, and then keeps polling. Startup runs
 * through callbacks in order: Loaded requests both players, YouGotten requests all moves,
 * AllMovesGotten builds the board, and the board's OnLoad makes pieces draggable and hooks each
 * square's animation end. Local moves go from mouse-up through the board model to the service.
 * Remote moves arrive from the move timer, animate, and are applied when the animation ends.
 * _last_move is the shared marker that tells new remote moves from known ones.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using CircularChess;
using Silverlight.Controls;
using CChess.Controls;
using CircularChess.CChessProxy;



namespace CircularChess
{
    public class Page : Canvas
    {
        /// <summary>
        /// Size in pixels of the background tile image; SetTileBackground steps by these.
        /// </summary>
        const int tile_img_width = 159;
        const int tile_img_height = 159;
        const string tile_img_url = "images/wood7.jpg";

        DragAndDrop drag_drop;
        CChessSquare current_selected_square;
        CChessBoard my_chessboard;

        CChessGamesPlayers you;
        CChessGamesPlayers opponent;
        CChessSkeleton proxy;

        HtmlTimer opponent_get_timer;
        HtmlTimer new_move_timer;
        /// <summary>
        /// Starts at move id 0, so a poll before any history exists compares against zero. Later it
        /// holds the last replayed or received move, or only the id of a move this page sent.
        /// </summary>
        CChessMove _last_move = new CChessMove() { move_id = 0 };
        
        TextBlock my_textblock;
        PlayerPicture opponent_textblock;
        PlayerPicture your_textblock;


        /// <summary>
        /// Only wires the service proxy and the drag handlers; named elements are looked up later,
        /// in Page_Loaded.
        /// </summary>
        public Page()
        {
            Loaded += new EventHandler(Page_Loaded);
            current_selected_square = null;

            proxy = new CChessSkeleton();
            proxy.Url = "CChessService.svc";

            // Assign silverlight mouse down drag and drop
            drag_drop = new DragAndDrop();
            drag_drop.CenterOnMouseDown = true;
            drag_drop.CustomMouseDown += new DragAndDropEventHandler(_drag_drop_CustomMouseDown);
            drag_drop.CustomMouseMove +=new DragAndDropEventHandler(_drag_drop_CustomMouseMove);
            drag_drop.CustomMouseUp += new DragAndDropEventHandler(_drag_drop_CustomMouseUp);            
            
        }

        /// <summary>
        /// InitializeComponent must run first, because the proxy callbacks write to the text blocks
        /// it finds. The opponent timer is not started here; OpponentGotten starts it after the
        /// first answer. The move timer starts at once, but its ticks do nothing until an opponent
        /// and a board exist.
        /// </summary>
        public void Page_Loaded(object o, EventArgs e)
        {
            // Required to initialize variables
            InitializeComponent();

            // Get you and opponent as standalone tasks
            proxy.BeginGetYou(new AsyncCallback(YouGotten), null);
            proxy.BeginGetOpponent(new AsyncCallback(OpponentGotten), null);

            // Set up causal setup. Game actually starts when YouGotten()
            opponent_get_timer = new HtmlTimer();
            opponent_get_timer.Interval = 5000;
            opponent_get_timer.Tick += new EventHandler(opponent_timer_Tick);

            new_move_timer = new HtmlTimer();
            new_move_timer.Interval = 4000;
            new_move_timer.Tick += new EventHandler(_new_move_timer_Tick);
            new_move_timer.Start();

            // Mundane setup
            SetTileBackground();
        }

        /// <summary>
        /// Covers the page with tiles from the top-left, adding a column while its left edge is
        /// inside Width. An 800 wide page gets columns at 0 through 795, six in all, and the last
        /// one overhangs. ZIndex −1 keeps the tiles behind the board.
        /// </summary>
        public void SetTileBackground()
        {
            for (int i = 0; i * tile_img_width < this.Width; i++)
            {
                for (int j = 0; j * tile_img_height < this.Height; j++)
                {
                    Image img = new Image();
                    img.SetValue(ZIndexProperty, -1);
                    img.SetValue(Canvas.LeftProperty, i * tile_img_width);
                    img.SetValue(Canvas.TopProperty, j * tile_img_height);
                    img.Source = new Uri(tile_img_url, UriKind.RelativeOrAbsolute);

                    this.Children.Add(img);
                }
            }
        }

        /// <summary>
        /// The board is built only after the local player is known, which is why later handlers can
        /// read you.color once my_chessboard exists.
        /// </summary>
        public void YouGotten(IAsyncResult iar)
        {
            you = proxy.EndGetYou(iar);
            your_textblock.Text = you.player_nick;

            // creates chessboard
            proxy.BeginGetAllMoves(you.game_id, new AsyncCallback(AllMovesGotten), null);
        }

        /// <summary>
        /// Replays the whole history in order onto a fresh data board and leaves _last_move as the
        /// final move; an empty history keeps the move id 0 marker. The visual board is then built
        /// from that state and centred on the page.
        /// </summary>
        public void AllMovesGotten(IAsyncResult iar)
        {
            CChessMove[] moves = proxy.EndGetAllMoves(iar);

            CChess.CChessBoard cboard = new CChess.CChessBoard();
            for (int i = 0; i < moves.Length; i++)
            {
                cboard.MovePiece(moves[i].piece_id, moves[i].destination_ring, moves[i].destination_square);
                _last_move = moves[i];
            }

            // A player color of 1 gets the white orientation; any other value gets black.
            Color orientation = you.color == 1 ? 
                CChess.Controls.CChessBoard.white_color : CChess.Controls.CChessBoard.black_color;
            my_chessboard = new CChessBoard(orientation, 275, 100, cboard);
            // This top value is replaced a few lines below by the centring one.
            my_chessboard.SetValue(Canvas.TopProperty, 0d);
            my_chessboard.SetValue(Canvas.LeftProperty, this.Width / 2 - my_chessboard.Width / 2);

            // centers chessboard
            my_chessboard.SetValue(Canvas.TopProperty, this.Height / 2 - my_chessboard.Height / 2);
            my_chessboard.OnLoad += new CChessBoard.NoParametersEventHandler(_my_chessboard_OnLoad);
            this.Children.Add(my_chessboard);

            my_textblock.Text = "Ready.";
        }

        /// <summary>
        /// Only live pieces become draggable. Every square's animation end is hooked, since a
        /// remote move animates on whichever square the moving piece stands on.
        /// </summary>
        void _my_chessboard_OnLoad()
        {
            // __drops chessboard__

            // setup drag & drops to pieces
            foreach (CChessPiece p in my_chessboard.Pieces)
            {
                if (p.IsAlive)
                {
                    drag_drop.MakeDraggable(p);
                }
            }
            // setup animation complete event
            CChessSquare sq;
            for (int i = my_chessboard.Squares.GetLowerBound(0); i <= my_chessboard.Squares.GetUpperBound(0); i++)
            {
                for (int j = my_chessboard.Squares.GetLowerBound(1); j <= my_chessboard.Squares.GetUpperBound(1); j++)
                {
                    sq = my_chessboard.Squares[i, j];
                    sq.MovingAnimationComplete += new EventHandler(piece_storyboard_Completed);
                }
            }

            // setup current player
            SelectCurrentPlayer();
        }

        void SelectCurrentPlayer()
        {
            // Highlights the player whose colour matches the side to move, comparing the enum's
            // integer value with the service's colour number.
            if ((int)my_chessboard.CurrentMoveColor == you.color)
            {
                opponent_textblock.UnselectPlayer();
                your_textblock.SelectPlayer();
            }
            else
            {
                your_textblock.UnselectPlayer();
                opponent_textblock.SelectPlayer();
            }
        }

        /// <summary>
        /// Polls only when an opponent is known, the board is built and it is not this player's
        /// turn. The timer stops before the request, so at most one request is in flight;
        /// LastMoveGotten or the animation end restarts it.
        /// </summary>
        void _new_move_timer_Tick(object sender, EventArgs e)
        {
            if (!(opponent == null || my_chessboard == null || (int)my_chessboard.CurrentMoveColor == you.color))
            {
                new_move_timer.Stop();
                // Sends the id of the last known move so LastMoveGotten can compare the reply with
                // it.
                proxy.BeginGetLastMove(_last_move.move_id, new AsyncCallback(LastMoveGotten), null);
            }
        }

        /// <summary>
        /// A reply with a new id is a remote move. _last_move is updated before the animation so
        /// the completion handler can apply it, and the timer stays stopped until then. Null or
        /// already known replies restart polling at once. Ids are 1-based, so piece 3 is Pieces[2],
        /// and ring 2, square 5 is Squares[1, 4].
        /// </summary>
        public void LastMoveGotten(IAsyncResult iar)
        {
            CChessMove move_obtained = proxy.EndGetLastMove(iar);
            if(move_obtained != null && _last_move != null && move_obtained.move_id != _last_move.move_id)
            {
                _last_move = move_obtained;
                // check if the move sent was from a different player
                CChessPiece playedpiece = my_chessboard.Pieces[move_obtained.piece_id - 1];
                CChessSquare destination = my_chessboard.Squares[move_obtained.destination_ring - 1, move_obtained.destination_square - 1];

                // The origin square is raised so the moving piece draws above the neighbouring
                // squares.
                SetPieceOnTop(playedpiece);
                playedpiece.Square.AnimatePieceToSquare(destination);
                
            }
            else
            {
                new_move_timer.Start();
            }
        }

        /// <summary>
        /// Lowers the origin square before the board's MovePiece call, while the piece's square is
        /// still the one SetPieceOnTop raised. It then applies the move to the model and updates
        /// the turn display.
        /// </summary>
        void piece_storyboard_Completed(object sender, EventArgs e)
        {
            SetPieceOnBottom(my_chessboard.Pieces[_last_move.piece_id - 1]);
            my_chessboard.MovePiece(_last_move.piece_id, _last_move.destination_ring, _last_move.destination_square);
            SelectCurrentPlayer();

            new_move_timer.Start();
        }

        /// <summary>
        /// Works as a one-shot: it stops after sending, and OpponentGotten restarts it. This leaves
        /// five seconds between an answer and the next request, with no overlapping requests.
        /// </summary>
        void opponent_timer_Tick(object sender, EventArgs e)
        {  
            proxy.BeginGetOpponent(new AsyncCallback(OpponentGotten), null);
            opponent_get_timer.Stop();
        }

        public void OpponentGotten(IAsyncResult iar)
        {
            // A null reply means no opponent: the text depends on whether one was seen before. The
            // earlier opponent object is kept, so the move checks still treat the game as joined.
            CChessGamesPlayers buddy = proxy.EndGetOpponent(iar);

            if (buddy == null)
            {
                if(opponent == null)
                {
                    opponent_textblock.Text = "Waiting for someone to join.";
                }
                else
                {
                    opponent_textblock.Text = opponent.player_nick + " has left.";
                }
            }
            else
            {
                opponent = buddy;
                opponent_textblock.Text = opponent.player_nick;
            }

            opponent_get_timer.Start();
        }

        /// <summary>
        /// Raises the piece's square rather than the piece, because the piece lives inside that
        /// square's canvas, and only the square's order among its siblings decides what draws over
        /// it.
        /// </summary>
        private void SetPieceOnTop(CChessPiece piece)
        {
            piece.Square.SetValue(ZIndexProperty, 1);
        }

        private void SetPieceOnBottom(CChessPiece piece)
        {
            piece.Square.SetValue(ZIndexProperty, 0);
        }

        /// <summary>
        /// Only the returned move id is kept; polling compares against it, so this player's own
        /// move is not replayed as a remote one. Only a WebException is caught and shown.
        /// </summary>
        private void LastMoveSent(IAsyncResult iar)
        {
            try
            {
                _last_move = new CChessMove() { move_id = proxy.EndMovePiece(iar) };
                SelectCurrentPlayer();
            }
            catch (WebException ex)
            {
                my_textblock.Text = ex.GetBaseException().Message;
            }
        }

        #region drag_drop_events

        void _drag_drop_CustomMouseDown(FrameworkElement sender, DragAndDropEventArgs args)
        {
            // Raises the square before dragging starts and marks the starting square as the
            // current highlight.
            CChessPiece piece = sender as CChessPiece;

            SetPieceOnTop(piece);

            current_selected_square = piece.Square;
            current_selected_square.MarkSelected();
        }

        void _drag_drop_CustomMouseMove(FrameworkElement sender, DragAndDropEventArgs args)
        {
            // Keeps at most one highlighted square under the cursor: leaving the board clears it,
            // entering sets it, and moving onto another square swaps it. Equals compares ring and
            // square numbers.
            Point newSquarePoint = args.MouseArgs.GetPosition(my_chessboard);
            CChessSquare available_square = my_chessboard.GetSquare(newSquarePoint);

            // test if existing square and make changes
            if (available_square == null)
            {
                // if there is a square selected, leave it
                if (current_selected_square != null)
                {
                    current_selected_square.UnmarkSelected();
                    current_selected_square = null;
                }
            }
            else
            {
                // if there is no square selected, select it
                if (current_selected_square == null)
                {
                    current_selected_square = available_square;
                    current_selected_square.MarkSelected();
                }
                // else if no square is same as new, unmark available square
                else if (!current_selected_square.Equals(available_square))
                {
                    current_selected_square.UnmarkSelected();
                    current_selected_square = available_square;
                    current_selected_square.MarkSelected();
                }

            }
        }

        void _drag_drop_CustomMouseUp(FrameworkElement sender, DragAndDropEventArgs args)
        {
            // == GAMELOGIC ==
            CChessPiece piece = sender as CChessPiece;

            SetPieceOnBottom(piece);

            Point newSquarePoint = args.MouseArgs.GetPosition(my_chessboard);
            CChessSquare available_square = my_chessboard.GetSquare(newSquarePoint);

            if (available_square == null || opponent == null || (int)piece.CChessColor != you.color)
            {
                CancelMovement(args);
            }
            else
            {
                try
                {
                    my_chessboard.MovePiece(piece.ID, available_square.Ring, available_square.Square);

                    CChessMove new_move = new CChessMove()
                    {
                        piece_id = piece.ID,
                        destination_ring = available_square.Ring,
                        destination_square = available_square.Square,
                        player_id = you.player_id,
                        game_id = you.game_id
                    };

                    proxy.BeginMovePiece(new_move, new AsyncCallback(LastMoveSent), null);
                }
                catch (Exception ex)
                {
                    my_textblock.Text = ex.Message;
                    CancelMovement(args);
                }
            }

            // remove mark after whenever it is necessary 
            if (current_selected_square != null)
            {
                current_selected_square.UnmarkSelected();
                current_selected_square = null;
            }

        }

        void CancelMovement(DragAndDropEventArgs args)
        {
            // Both rejection paths set this flag on the drag arguments instead of moving the piece
            // themselves.
            args.ReturnToStartingPoint = true;
        }

        #endregion

        /// <summary>
        /// Fetches named elements from the page's XAML; `as` leaves a field null if an element has
        /// another type.
        /// </summary>
        void InitializeComponent()
        {
            my_textblock = FindName("my_textblock") as TextBlock;
            opponent_textblock = FindName("opponent_textblock") as PlayerPicture;
            your_textblock = FindName("your_textblock") as PlayerPicture;
        }

    }
}
