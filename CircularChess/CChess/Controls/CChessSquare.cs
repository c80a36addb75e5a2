/*
 * Draws one sector of a circular board as a Silverlight Path and hosts the piece standing on it.
 * Each square is a Control whose canvas comes from an embedded XAML resource. Draw places the
 * control around a shared board centre and traces an outer arc, a radial line and an inner arc.
 * Identity, equality and colour come from the wrapped data square, while placement comes from
 * separate graphic ring and square numbers. Moving a piece has two steps: AnimatePieceToSquare
 * runs the storyboard found when the canvas loads, and its Completed handlers pin the piece at the
 * end point before outside subscribers act.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace CChess.Controls
{
    public class CChessSquare : Control
    {
        /// <summary>
        /// Angular width of one square is π/8 radians, so sixteen squares would close a full
        /// circle. Square n spans (n-1)·π/8 to n·π/8, measured from the +Y axis toward +X, because
        /// X uses Sin and Y uses Cos.
        /// </summary>
        private const double _square_grid = Math.PI / 8;

        private double _outer_radius;
        private double _inner_radius;

        /// <summary>
        /// Segment end points computed by Draw, relative to the square's own origin at the outer
        /// corner of its start angle.
        /// </summary>
        Point _outer_arc_p;
        Point _line_p;
        Point _inner_arc_p;

        /// <summary>
        /// Top-left of this control in the parent canvas, as set by Draw; GetDistance measures from
        /// here.
        /// </summary>
        Point _position;

        Storyboard _move_piece_storyboard;
        DoubleAnimation _x_animation;
        DoubleAnimation _y_animation;

        /// <summary>
        /// Drawing coordinates, used only for placement; the data coordinates from _data_square
        /// decide identity and colour.
        /// </summary>
        byte _graphic_square;
        byte _graphic_ring;

        Canvas _canvas;
        Path _path;
        CChessPiece _piece;
        CChess.CChessSquare _data_square;

        /// <summary>
        /// Draws the square where its data coordinates put it.
        /// </summary>
        public CChessSquare(double outer_radius, double inner_radius, CChess.CChessSquare square)
            : this(outer_radius, inner_radius, square, square.Ring, square.Square)
        {
        }

        public CChessSquare(double outer_radius, double inner_radius, CChess.CChessSquare square, byte graphic_ring, byte graphic_square)
        {
            // The canvas root comes from the embedded XAML resource; the storyboard and animations
            // named in it are looked up later, in _canvas_Loaded.
            using (System.IO.Stream xaml_stream = this.GetType().Assembly.GetManifestResourceStream("CircularChess.CChess.Controls.CChessSquare.xaml"))
                _canvas = (Canvas)InitializeFromXaml(new System.IO.StreamReader(xaml_stream).ReadToEnd());
            // _data_square must be set before Draw, which reads it through Color for the fill.
            _data_square = square;

            // Assign variables before drawing
            _outer_radius = outer_radius;
            _inner_radius = inner_radius;

            _graphic_ring = graphic_ring;
            _graphic_square = graphic_square;

            _canvas.Loaded += new EventHandler(_canvas_Loaded);

            Draw();
        }

        /// <summary>
        /// Resolves the named storyboard and its two animations once the XAML tree is loaded; until
        /// then the storyboard field is unset, so MovingAnimationComplete and AnimatePieceToSquare
        /// depend on this having run.
        /// </summary>
        private void _canvas_Loaded(object sender, EventArgs e)
        {
            _move_piece_storyboard = _canvas.FindName("piece_storyboard") as Storyboard;
            _x_animation = _canvas.FindName("x_piece_anime") as DoubleAnimation;
            _y_animation = _canvas.FindName("y_piece_anime") as DoubleAnimation;

            // Subscribed here, before anything can be added through MovingAnimationComplete, so
            // this handler runs first and the piece is already pinned when outside handlers run.
            _move_piece_storyboard.Completed += new EventHandler(_move_piece_storyboard_Completed);
        }

        void _move_piece_storyboard_Completed(object sender, EventArgs e)
        {
            // Stop releases the animated values, so the To offsets are then written directly as
            // Canvas.Top and Canvas.Left to keep the piece where the animation left it.
            _move_piece_storyboard.Stop();
            _piece.SetValue(Canvas.TopProperty, _y_animation.To);
            _piece.SetValue(Canvas.LeftProperty, _x_animation.To);
        }

        #region getsetthings
        public double OuterRadius
        {
            get { return _outer_radius; }
            set { _outer_radius = value; }
        }

        public double InnerRadius
        {
            get { return _inner_radius; }
            set { _inner_radius = value; }
        }

        public byte Ring
        {
            get { return _data_square.Ring; }
        }

        public byte Square
        {
            get { return _data_square.Square; }
        }

        public byte GraphicRing
        {
            get { return _graphic_ring; }
        }

        public byte GraphicSquare
        {
            get { return _graphic_square; }
        }
        
        public bool HasPiece
        {
            get { return _piece != null; }
        }

        public Color Color
        {
            // Maps the data square's colour to the board's two fill colours; any colour other than
            // White gets black_color.
            get
            {
                if (_data_square.Color == CChessColors.White) return CChessBoard.white_color;
                else return CChessBoard.black_color;
            }
        }

        #endregion

        /// <summary>
        /// Forwards to the storyboard's Completed event, so subscribers run after any piece
        /// animation on this square ends and after the internal handler has pinned the piece.
        /// </summary>
        public event EventHandler MovingAnimationComplete
        {
            add
            {
                _move_piece_storyboard.Completed += value;
            }
            remove
            {
                _move_piece_storyboard.Completed -= value;
            }
        }

        public CChessPiece Piece
        {
            get { return _piece; }
            // Detaches any current piece, then takes the new piece off its previous square so it
            // has one parent canvas, links it back to this square and centres it through SetPiece.
            set
            {
                if (HasPiece)
                {
                    RemovePiece();

                }
                _piece = value;
                if (_piece.Square != null)
                {
                    _piece.Square.RemovePiece();
                }
                _piece.Square = this;
                SetPiece(_piece);

            }
        }

        /// <summary>
        /// Replaces any earlier path and repositions the control. The figure starts at (0,0), the
        /// outer corner at the start angle. An outer arc runs counterclockwise to the outer corner
        /// at the end angle, a line goes in to the inner corner, and a clockwise inner arc comes
        /// back; IsClosed draws the last radial edge. For graphic square 1 with outer radius 100,
        /// Left is the board radius, Top is the board radius + 100, and the outer arc ends near
        /// (38.3, −7.6).
        /// </summary>
        public void Draw()
        {
            if (_path != null)
            {
                _canvas.Children.Remove(_path);
            }

            _path = new Path();

            _path.Fill = new SolidColorBrush(Color);
            _path.Stroke = new SolidColorBrush(Colors.Black);
            _path.StrokeThickness = 1;

            PathGeometry geometry = new PathGeometry();

            geometry.Figures = new PathFigureCollection();

            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(0, 0);
            figure.IsClosed = true;

            geometry.Figures.Add(figure);

            figure.Segments = new PathSegmentCollection();

            // The board centre sits at (boardradius, boardradius) in the parent canvas; adding the
            // outer point at this square's start angle gives the control's own origin.
            double boardradius = BoardRadius();
            double y_transform = boardradius + YProjection(_outer_radius, _graphic_square - 1);
            double x_transform = boardradius + XProjection(_outer_radius, _graphic_square - 1);

            SetValue(Canvas.TopProperty, y_transform);
            SetValue(Canvas.LeftProperty, x_transform);
            _position = new Point(x_transform, y_transform);

            ArcSegment outer_arc = new ArcSegment();
            outer_arc.Size = new Point(_outer_radius, _outer_radius);
            outer_arc.SweepDirection = System.Windows.Media.SweepDirection.Counterclockwise;

            double x_part1 = XProjection(_outer_radius, _graphic_square) - XProjection(_outer_radius, _graphic_square - 1);
            double y_part1 = YProjection(_outer_radius, _graphic_square) - YProjection(_outer_radius, _graphic_square - 1);
            _outer_arc_p = new Point(x_part1, y_part1);
            outer_arc.Point = _outer_arc_p;

            LineSegment line = new LineSegment();
            double x_part2 = XProjection(_inner_radius, _graphic_square) - XProjection(_outer_radius, _graphic_square - 1);
            double y_part2 = YProjection(_inner_radius, _graphic_square) - YProjection(_outer_radius, _graphic_square - 1);
            _line_p = new Point(x_part2, y_part2);
            line.Point = _line_p;

            ArcSegment inner_arc = new ArcSegment();
            inner_arc.Size = new Point(_inner_radius, _inner_radius);

            double x_part3 = XProjection(_inner_radius, _graphic_square - 1) - XProjection(_outer_radius, _graphic_square - 1);
            double y_part3 = YProjection(_inner_radius, _graphic_square - 1) - YProjection(_outer_radius, _graphic_square - 1);
            _inner_arc_p = new Point(x_part3, y_part3);
            inner_arc.Point = _inner_arc_p;

            inner_arc.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;

            figure.Segments.Add(outer_arc);
            figure.Segments.Add(line);
            figure.Segments.Add(inner_arc);

            _path.Data = geometry;

            _canvas.Children.Add(_path);

        }

        public void ChangeBackgroundColor(Color c)
        {
            // UnmarkSelected restores the fill from Color, not the colour set here.
            _path.Fill = new SolidColorBrush(c);
        }

        /// <summary>
        /// Middle of the sector at mid radius and mid angle, made relative to the control's origin
        /// by subtracting the outer start point. With outer 100, inner 80 and graphic square 1, the
        /// radius is 90 and the angle is π/16, giving about (17.6, −11.7).
        /// </summary>
        public Point Center()
        {
            Point center = new Point();
            double radius = _outer_radius - (_outer_radius - _inner_radius) / 2;
            double angle = _square_grid * _graphic_square - _square_grid / 2;

            center.X = radius * Math.Sin(angle) - XProjection(_outer_radius, _graphic_square - 1);
            center.Y = radius * Math.Cos(angle) - YProjection(_outer_radius, _graphic_square - 1);
            return center;
        }

        private void SetPiece(CChessPiece piece)
        {
            Point center = this.Center();

            // A piece whose image has no size yet gets a fixed 100 by 100 box with no stretching,
            // so the centring below works with real dimensions.
            if (piece.Image.Width == 0 || piece.Image.Height == 0 )
            {
                piece.Image.Width = 100;
                piece.Image.Height = 100;
                piece.Image.Stretch = System.Windows.Media.Stretch.None;

                piece.Width = 100;
                piece.Height = 100;
            }

            _canvas.Children.Add(piece);

            // Offsets by half the piece size so the middle of the piece lands on Center.
            piece.SetValue(Canvas.LeftProperty, center.X - piece.Width / 2);
            piece.SetValue(Canvas.TopProperty, center.Y - piece.Height / 2);
        }

        /// <summary>
        /// Also clears the piece's back reference; the Piece setter relies on this to detach a
        /// piece from the square it leaves.
        /// </summary>
        public void RemovePiece()
        {
            _canvas.Children.Remove(_piece);
            _piece.Square = null;
            _piece = null;
        }

        /// <summary>
        /// The two named animations get the offsets from GetDistance, and the storyboard targets
        /// the piece by its Name, so the piece needs a name the canvas can resolve.
        /// </summary>
        public void AnimatePieceToSquare(CChessSquare square)
        {
            // collecting distances and updating them in storyboard
            Point distance = GetDistance(square);
            DoubleAnimation xuniform_anime = _canvas.FindName("x_piece_anime") as DoubleAnimation;
            DoubleAnimation yuniform_anime = _canvas.FindName("y_piece_anime") as DoubleAnimation;

            xuniform_anime.To = distance.X;
            yuniform_anime.To = distance.Y;

            _move_piece_storyboard.SetValue(Storyboard.TargetNameProperty, _piece.Name);
            _move_piece_storyboard.Begin();
        }

        /// <summary>
        /// Returns the Canvas.Left and Canvas.Top the piece needs inside this square's canvas to
        /// sit centred on the other square: the gap between the two controls, plus the other
        /// square's Center, minus half the piece size. With this square at (200, 50), the other at
        /// (260, 90) with Center (15, −10), and a 100 by 100 piece, the result is (60+15−50,
        /// 40−10−50) = (25, −20).
        /// </summary>
        Point GetDistance(CChessSquare square)
        {
            double distancex;
            double distancey;

            Point _from = _position;
            // The target's position is read from its Canvas properties, while this square uses its
            // stored _position; Draw sets both.
            Point _to = new Point(Convert.ToDouble(square.GetValue(Canvas.LeftProperty)),
                                  Convert.ToDouble(square.GetValue(Canvas.TopProperty)));

            Point squarecenter = square.Center();
            // generalization for any image center size
            distancex = _to.X - _from.X + squarecenter.X - (Piece.Width / 2);
            distancey = _to.Y - _from.Y + squarecenter.Y - (Piece.Height / 2);

            return new Point(distancex, distancey);

        }

        /// <summary>
        /// Horizontal offset of the point at this radius and at the start angle of the given square
        /// number; square 4 lies at π/2, where the result is the full radius.
        /// </summary>
        double XProjection(double radius, int square)
        {
            return radius * Math.Sin(square * _square_grid);
        }

        /// <summary>
        /// Vertical counterpart, using Cos so that angle zero points along +Y.
        /// </summary>
        double YProjection(double radius, int square)
        {
            return radius * Math.Cos(square * _square_grid);
        }

        /// <summary>
        /// Adds one ring width (outer − inner) for each step from this graphic ring up to
        /// Const.RINGS. With outer 100, inner 80 and a gap of 2 rings, the result is 100 + 20 + 20
        /// = 140. When graphic_ring is at least RINGS, the loop does not run and the outer radius
        /// is returned.
        /// </summary>
        double BoardRadius()
        {
            double radius = _outer_radius;

            for (int i = 1; i <= Const.RINGS - _graphic_ring; i++)
            {
                radius += _outer_radius - _inner_radius;
            }
            return radius;
        }

        public void MarkSelected()
        {
            _path.Stroke = new SolidColorBrush(Colors.Green);
            _path.Fill = new SolidColorBrush(Colors.Cyan);
        }

        /// <summary>
        /// Restores the normal look; a colour set through ChangeBackgroundColor is not kept.
        /// </summary>
        public void UnmarkSelected()
        {
            _path.Stroke = new SolidColorBrush(Colors.Black);
            _path.Fill = new SolidColorBrush(this.Color);
        }

        /// <summary>
        /// Two squares are equal when their data ring and square numbers match; graphic coordinates
        /// and radii are ignored.
        /// </summary>
        public override bool Equals(object right_hand)
        {
            if (right_hand == null) return false;
            if (ReferenceEquals(this, right_hand)) return true;

            CChessSquare cchess_right = right_hand as CChessSquare;
            if (cchess_right == null) return false;

            return (Square == cchess_right.Square) && (Ring == cchess_right.Ring);
        }

        // Equal squares hash alike, from the same ring and square numbers.
        public override int GetHashCode()
        {
            // Ring 2 and square 5 give (2 << 8) | 5 = 517; both are bytes, so different pairs
            // never share a value.
            return (Ring << 8) | Square;
        }

    }
}
