using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Media;

namespace CChess.Controls
{
    /// <summary>
    /// ChessPiece Control
    /// </summary>
    public class CChessPiece : Control
    {
        /// <summary>
        /// Main drawng canvas
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// Piece Image
        /// </summary>
        private Image _img;
        /// <summary>
        /// Data class
        /// </summary>
        private CChess.CChessPiece _data_piece;
        /// <summary>
        /// The square the pieces is currently on
        /// </summary>
        private CChessSquare _square;

        /// <summary>
        /// Initializes a new instance of the CChessPiece
        /// </summary>
        /// <param name="piece"></param>
        /// <param name="square"></param>
        /// <param name="img"></param>
        public CChessPiece(CChess.CChessPiece piece, CChessSquare square, Image img)
        {
            using (Stream source = base.GetType().Assembly.GetManifestResourceStream("CircularChess.CChess.Controls.CChessPiece.xaml"))
                _canvas = (base.InitializeFromXaml(new StreamReader(source).ReadToEnd())) as Canvas;
            _data_piece = piece;
            _img = img;
            // A null square means the piece starts off the board, as captured pieces do.
            if (square != null)
                square.Piece = this;
            _canvas.Children.Add(_img);
            // The name is built from the data id, so it is unique as long as the ids are unique.
            this.SetValue(Control.NameProperty, "Piece" + piece.ID);
        }

        public Image Image
        {
            get
            {
                return _img;
            }
            set
            {
                _img = value;
            }
        }
        /// <summary>
        /// Current square
        /// </summary>
        public CChessSquare Square
        {
            get
            {
                return _square;
            }
            set
            {
                _square = value;
            }
        }
        
        public CChessColors CChessColor
        {
            get
            {
                return _data_piece.Color;
            }
        }

        /// <summary>
        /// This passes _data_piece.ID
        /// </summary>
        public byte ID
        {
            get
            {
                return _data_piece.ID;
            }
        }
        /// <summary>
        /// This passes _data_piece.Type
        /// </summary>
        public ChessPieceTypes Type
        {
            get
            {
                return _data_piece.Type;
            }
            set
            {
                _data_piece.Type = value;
            }
        }
        /// <summary>
        /// This passes _data_piece.Color
        /// </summary>
        public Color Color
        {
            get
            {
                // The data color is mapped onto the platform colors. Any value other than White
                // shows as black.
                if (_data_piece.Color == CChessColors.White)
                    return Colors.White;
                else
                    return Colors.Black;
            }
        }
        /// <summary>
        /// This passes _data_piece.IsAlive
        /// </summary>
        public bool IsAlive
        {
            get
            {
                return _data_piece.IsAlive;
            }
        }
        /// <summary>
        /// Changes the Main Image of this control
        /// </summary>
        /// <param name="img"></param>
        public void ChangeImage(Image img)
        {
            // The old image is removed before the new one is added, so the canvas holds only one
            // piece image.
            _canvas.Children.Remove(_img);
            _img = img;
            // A replacement image is forced to 100×100 with no stretching. An image passed to the
            // constructor keeps its own settings.
            _img.Width = 100;
            _img.Height = 100;
            _img.Stretch = Stretch.None;
            _canvas.Children.Add(_img);
        }
    }

    
}
