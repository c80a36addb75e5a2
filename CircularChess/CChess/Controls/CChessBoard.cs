using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CChess.Controls
{
    /// <summary>
    /// Board class for CChess
    /// </summary>
    public class CChessBoard : Control
    {
        /// <summary>
        /// Data Class for the board
        /// </summary>
        private CChess.CChessBoard _data_board;
        /// <summary>
        /// Main drawing canvas for the board
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// Radius of the board
        /// </summary>
        private double _radius;
        /// <summary>
        /// Radius of the inner circle (not drawable)
        /// </summary>
        private double _inner_radius;
        /// <summary>
        /// Squares of the board
        /// </summary>
        private CChessSquare[,] _squares;
        /// <summary>
        /// Graphic arranged squares of the board
        /// </summary>
        private CChessSquare[,] _graphic_arranged_squares;
        /// <summary>
        /// Pieces on the board. Sorted in 0-32 (piece id -1)
        /// </summary>
        private CChessPiece[] _pieces;
        /// <summary>
        /// Represents the current color of the player
        /// </summary>
        private Color _orientation;
        /// <summary>
        /// Images of the pieces
        /// </summary>
        private Dictionary<ChessPieceTypes, Dictionary<CChessColors, Image>> _images;
        /// <summary>
        /// Black square color
        /// </summary>
        public static Color black_color = Color.FromRgb(213, 147, 112);
        /// <summary>
        /// White square color
        /// </summary>
        public static Color white_color = Color.FromRgb(255, 236, 189);

        public delegate void NoParametersEventHandler();
        /// <summary>
        /// No parameter event handler for board initialization
        /// </summary>
        public event NoParametersEventHandler OnLoad;

        /// <summary>
        /// Creates a new instance of the CChessBoard
        /// </summary>
        /// <param name="orientation"></param>
        /// <param name="radius"></param>
        /// <param name="inner_radius"></param>
        /// <param name="data_board"></param>
        public CChessBoard(Color orientation, double radius, double inner_radius, CChess.CChessBoard data_board)
        {

            using (Stream source = base.GetType().Assembly.GetManifestResourceStream("CircularChess.CChess.Controls.CChessBoard.xaml"))
                _canvas = (base.InitializeFromXaml(new StreamReader(source).ReadToEnd())) as Canvas;
            _radius = radius;
            _inner_radius = inner_radius;
            base.Width = (_radius * 2);
            base.Height = (_radius * 2);
            _orientation = orientation;
            _pieces = new CChessPiece[Const.PIECES];
            _squares = new CChessSquare[Const.RINGS, Const.SQUARES];
            _graphic_arranged_squares = new CChessSquare[Const.RINGS, Const.SQUARES];
            _data_board = data_board;
            double bottom, top;
            byte real_column;
            for (byte ring = 0; ring < Const.RINGS; ring++)
            {
                // Rings are drawn from the inner circle outward. With radius 200 and inner radius
                // 40 each ring is 40 thick, so ring 0 spans 40 to 80 and ring 3 spans 160 to 200.
                bottom = _inner_radius + (ring * this.SquareHeight);
                top = _inner_radius + ((ring + 1) * this.SquareHeight);
                for (byte column = 0; column < Const.SQUARES; column++)
                {
                    //What do i want: Peice to lay @ graphically arranged [0,0]
                    //This gets piece from data arranged [0,0+8==8]
                    //Then we gotta draw it on data arranged [0,0]
                    //The Gui is driven by data arranged crap
                    real_column = (_orientation == black_color) ? (byte)((column < 8) ? column + 8 : column - 8) : column;
                    // In black orientation the screen column is shifted by half the board to pick
                    // the data column, so screen column 0 shows data column 8 and screen column 10
                    // shows data column 2. In white orientation both columns match.
                    _graphic_arranged_squares[ring, column] = new CChessSquare(top,
                                                            bottom,
                                                            _data_board.Squares[ring, real_column],
                                                            (byte)(ring + 1),
                                                            (byte)(column + 1));

                    // Both arrays hold the same square object. _squares is indexed by data column
                    // for moves and placement, and _graphic_arranged_squares by screen column for
                    // hit-testing.
                    _squares[ring, real_column] = _graphic_arranged_squares[ring, column];
                    _canvas.Children.Add(_graphic_arranged_squares[ring, column]);
                }
            }

            // The piece images arrive asynchronously. Pieces are created only in dl_Completed
            // through Initialize, so the board shows empty squares until the archive has loaded.
            Downloader dl = new Downloader();
            dl.Open("GET", new Uri("images/images.zip", UriKind.Relative));
            dl.DownloadFailed += new System.Windows.ErrorEventHandler(dl_DownloadFailed);
            dl.Completed += new EventHandler(dl_Completed);
            dl.Send();

            // Squares are drawn right away and do not wait for the download.
            Draw();
        }

        /// <summary>
        /// Radius of the board
        /// </summary>
        public double Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                base.Width = (value * 2);
                base.Height = (value * 2);
                // Changing the radius changes SquareHeight, so every ring has to be redrawn.
                Draw();
            }
        }

        /// <summary>
        /// Radius of the inner circle (unusable)
        /// </summary>
        public double InnerRadius
        {
            get
            {
                return _inner_radius;
            }
            set
            {
                _inner_radius = value;
                Draw();
            }
        }

        /// <summary>
        /// Board squares
        /// </summary>
        public CChessSquare[,] Squares
        {
            get
            {
                return _squares;
            }
        }

        /// <summary>
        /// Pieces on the board. Sorted in 0-32 (piece id -1)
        /// </summary>
        public CChessPiece[] Pieces
        {
            get
            {
                return _pieces;
            }
        }

        /// <summary>
        /// Color of the side to move (black / white)
        /// </summary>
        public CChessColors CurrentMoveColor
        {
            get
            {
                return this._data_board.CurrentMoveColor;
            }
        }
        
        /// <summary>
        /// Callback if the dowonload failed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dl_DownloadFailed(object sender, System.Windows.ErrorEventArgs e)
        {
            // This exception is raised inside the download callback rather than in the
            // constructor.
            throw new Exception(e.ErrorMessage);
        }
        /// <summary>
        /// Callback if the download completed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dl_Completed(object sender, EventArgs e)
        {
            Downloader dl = sender as Downloader;

            // The table is indexed by piece type, then by color. Initialize and MovePiece look up
            // every type, so all six types need both colors present.
            _images = new Dictionary<ChessPieceTypes, Dictionary<CChessColors, Image>>();

            Dictionary<CChessColors, Image> dict = new Dictionary<CChessColors, Image>();
            Image img = new Image();
            img.SetSource(dl, "black_rook.png");
            dict.Add(CChessColors.Black, img);
            img = new Image();
            img.SetSource(dl, "white_rook.png");
            dict.Add(CChessColors.White, img);
            _images.Add(ChessPieceTypes.Rook, dict);

            dict = new Dictionary<CChessColors, Image>();
            img = new Image();
            img.SetSource(dl, "black_knight.png");
            dict.Add(CChessColors.Black, img);
            img = new Image();
            img.SetSource(dl, "white_knight.png");
            dict.Add(CChessColors.White, img);
            _images.Add(ChessPieceTypes.Knight, dict);

            dict = new Dictionary<CChessColors, Image>();
            img = new Image();
            img.SetSource(dl, "black_bishop.png");
            dict.Add(CChessColors.Black, img);
            img = new Image();
            img.SetSource(dl, "white_bishop.png");
            dict.Add(CChessColors.White, img);
            _images.Add(ChessPieceTypes.Bishop, dict);

            dict = new Dictionary<CChessColors, Image>();
            img = new Image();
            img.SetSource(dl, "black_king.png");
            dict.Add(CChessColors.Black, img);
            img = new Image();
            img.SetSource(dl, "white_king.png");
            dict.Add(CChessColors.White, img);
            _images.Add(ChessPieceTypes.King, dict);

            dict = new Dictionary<CChessColors, Image>();
            img = new Image();
            img.SetSource(dl, "black_queen.png");
            dict.Add(CChessColors.Black, img);
            img = new Image();
            img.SetSource(dl, "white_queen.png");
            dict.Add(CChessColors.White, img);
            _images.Add(ChessPieceTypes.Queen, dict);

            dict = new Dictionary<CChessColors, Image>();
            img = new Image();
            img.SetSource(dl, "black_pawn.png");
            dict.Add(CChessColors.Black, img);
            img = new Image();
            img.SetSource(dl, "white_pawn.png");
            dict.Add(CChessColors.White, img);
            _images.Add(ChessPieceTypes.Pawn, dict);

            Initialize();
        }

        /// <summary>
        /// Circle height
        /// </summary>
        public double SquareHeight
        {
            get
            {
                // This is the thickness of one ring, a quarter of the usable band. Radius 200 and
                // inner radius 40 give 40.
                return ((_radius - _inner_radius) / Const.RINGS);
            }
        }
        /// <summary>
        /// Draws the board
        /// </summary>
        public void Draw()
        {
            // Draw walks the data-arranged array, but it covers all 64 squares, so the orientation
            // does not affect the result.
            double square_height = this.SquareHeight;
            double bottom, top;
            for (byte ring = 1; ring <= Const.RINGS; ring++)
            {
                bottom = _inner_radius + ((ring - 1) * square_height);
                top = _inner_radius + (ring * square_height);
                for (byte square = 1; square <= Const.SQUARES; square++)
                {
                    _squares[ring - 1, square - 1].InnerRadius = bottom;
                    _squares[ring - 1, square - 1].OuterRadius = top;
                    _squares[ring - 1, square - 1].Draw();
                }
            }
        }
        /// <summary>
        /// Adds a piece to the board
        /// </summary>
        /// <param name="id"></param>
        /// <param name="img"></param>
        /// <param name="type"></param>
        /// <param name="square"></param>
        private void AddPiece(int id, Image img, ChessPieceTypes type, CChessSquare square)
        {
            // The piece gets a clone, so each piece control owns its own Image instead of sharing
            // the single instance kept in _images.
            _pieces[id - 1] = new CChessPiece(_data_board.Pieces[id - 1], square, img.Clone());            
        }
        /// <summary>
        /// Initializes the whole board - Needs to be called
        /// </summary>
        public void Initialize()
        {
            for (int pindex = 1; pindex <= Const.PIECES; pindex++)
            {
                CChess.CChessPiece piece = this._data_board.Pieces[pindex - 1];
                // A captured piece gets no square. It is still created so that _pieces keeps one
                // slot per id.
                CChessSquare square = (piece.IsAlive) ? _squares[piece.Square.Ring - 1, piece.Square.Square - 1] : null;
                // Piece ids run from 1 to 32 and are stored at index id - 1 in both the data board
                // and _pieces.
                AddPiece(pindex, _images[piece.Type][piece.Color], piece.Type, square);
            }
            //Callback
            OnLoad(); 
        }
        /// <summary>
        /// Gets the square based on point    
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public CChessSquare GetSquare(Point p)
        {
            CChessSquare sq = null;
            // This is the distance from the board centre, which is at (radius, radius) in control
            // coordinates.
            double dist = Math.Sqrt(Math.Pow(p.X - _radius, 2) + Math.Pow(p.Y - _radius, 2));
            if (dist >= 0 && dist <= _radius)
            {
                double sq_height = this.SquareHeight;
                byte ring = 0;
                double top;
                for (int i = 0; i < Const.RINGS; i++)
                {
                    top = this._inner_radius + (i * sq_height);
                    // The comparisons are strict. A point exactly on a ring border, or inside the
                    // inner circle, leaves ring at 0, and no square is returned.
                    if (dist > top && dist < top+sq_height)
                    {
                        ring = (byte)(i + 1);
                        break;
                    }
                }
                if (ring >= 1 && ring <= Const.RINGS)
                {
                    byte a, b;
                    // The quadrant limits the search to four of the sixteen sectors, each π/8
                    // (22.5°) wide. Screen Y grows downward, so "p.Y > _radius" is the lower half.
                    if (p.X > _radius)
                    {
                        if (p.Y > _radius)
                        {
                            a = 1;
                            b = 4;
                        }
                        else
                        {
                            a = 5;
                            b = 8;
                        }
                    }
                    else
                    {
                        if (p.Y > _radius)
                        {
                            a = 13;
                            b = 16;
                        }
                        else
                        {
                            a = 9;
                            b = 12;
                        }
                    }
                    Range<double> range;
                    double angle;
                    for (int i = a; i <= b; i++)
                    {
                        // Sector i covers angles from (i-1)·π/8 to i·π/8. The test projects both
                        // edges onto X at the clicked distance. For i = 1 the range runs from
                        // _radius to _radius + dist·sin(π/8).
                        angle = (Math.PI / 8) * i;
                        range = new Range<double>();
                        range.Val1 = _radius + dist * Math.Sin(angle);
                        range.Val2 = _radius + dist * Math.Sin(angle - (Math.PI / 8));
                        if (range.FitsInRange(p.X))
                        {
                            // The lookup uses screen columns, so the result already reflects the
                            // board orientation.
                            sq = _graphic_arranged_squares[ring-1, i-1];
                        }
                    }
                }
            }
            return sq;
        }
        /// <summary>
        /// Moves a piece on the board (relies on correct data)
        /// </summary>
        /// <param name="piece_id"></param>
        /// <param name="square_ring"></param>
        /// <param name="square"></param>
        public void MovePiece(byte piece_id, byte square_ring, byte square)
        {
            // The type is read before the data move, because the data board changes it on
            // promotion. Comparing the old and new types detects that case.
            ChessPieceTypes old_type = _pieces[piece_id-1].Type;
            //MakeMove
            _data_board.MovePiece(piece_id, square_ring, square);
            //Set Square Data
            CChessSquare to_square = _squares[square_ring-1, square-1];
            CChessPiece to_piece = _pieces[piece_id-1];
            to_square.Piece = to_piece;
            //Check if promoted
            if (old_type != to_piece.Type)
            {
                // A fresh clone is used so that the promoted piece does not share an Image with
                // the table.
                to_piece.ChangeImage(_images[to_piece.Type][to_piece.CChessColor].Clone());
            }
        }
    }
}
