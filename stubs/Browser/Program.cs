// Stand-in for the web browser that hosts the plug-in page: two windows, white's and black's, on one
// site, driven by commands on standard input. It hosts the game service stand-in under the Url the
// Page sets; all the game's logic is the Page's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Browser.Net;
using System.Windows.Controls;
using System.Windows.Shapes;
using CChess.Controls;
using CircularChess;
using CircularChess.CChessProxy;
using CircularChessWebsite;

namespace Browser
{
    public static class Program
    {
        public static void Main()
        {
            Browser browser = new Browser();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                try
                {
                    browser.Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                Console.Write(browser.Screen());
            }
        }
    }

    public class Browser
    {
        private const string service_url = "CChessService.svc";
        private readonly SortedDictionary<string, PluginWindow> _windows = new SortedDictionary<string, PluginWindow>(StringComparer.Ordinal);

        public Browser()
        {
            SoapHttpClientProtocol.RegisterService(service_url, new CChessService());
        }

        public PluginWindow Window(string side)
        {
            return _windows[side];
        }

        /// <summary>
        /// Runs one command, then what is due on the clock.
        /// </summary>
        public void Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "login":
                    PluginWindow window = new PluginWindow(AppContext.BaseDirectory);
                    window.Run(delegate { Login(words[1] == "white", words[2]); });
                    window.Load("Page.xaml");
                    _windows[words[1]] = window;
                    break;
                case "drag":
                    CChessSquare to = Board(Window(words[1])).Squares[byte.Parse(words[3]) - 1, byte.Parse(words[4]) - 1];
                    Drag(words[1], byte.Parse(words[2]), PagePoint(to, to.Center()));
                    break;
                case "wait":
                    PluginClock.Advance((long)(double.Parse(words[1]) * 1000));
                    break;
                case "reload":
                    Window(words[1]).Load("Page.xaml");
                    break;
                case "close":
                    Window(words[1]).Close();
                    _windows.Remove(words[1]);
                    break;
                default:
                    throw new ArgumentException("Commands: login white|black <nick>, drag white|black <piece id> <ring> <square>, wait <seconds>, reload white|black, close white|black.");
            }
            PluginClock.Advance(0);
        }

        /// <summary>
        /// White opens a game; black joins the game that has no black seat.
        /// </summary>
        private static void Login(bool white, string nick)
        {
            CChessSkeleton proxy = new CChessSkeleton();
            proxy.Url = service_url;
            proxy.Login(new CChessPlayer() { player_nick = nick });
            if (white)
            {
                proxy.CreateNewGame(CChessGameColors.White);
                return;
            }
            CChessGamesPlayers[] seats = proxy.GetCurrentGamePlayers();
            proxy.AddToGame(seats.First(s => !seats.Any(o => o.game_id == s.game_id && o.color == 2)).game_id, CChessGameColors.Black);
        }

        public static CChessBoard Board(PluginWindow window)
        {
            return ((Canvas)window.Root).Children.OfType<CChessBoard>().FirstOrDefault();
        }

        /// <summary>
        /// Presses on the middle of the piece, moves to the page point and releases there.
        /// </summary>
        public void Drag(string side, byte piece_id, Point to)
        {
            CChessPiece piece = Board(Window(side)).Pieces[piece_id - 1];
            Window(side).Press(piece, PagePoint(piece, new Point(piece.Width / 2, piece.Height / 2)));
            Window(side).Move(to);
            Window(side).Release(to);
        }

        public static Point PagePoint(FrameworkElement element, Point point)
        {
            for (; element != null; element = element.Parent)
                point = new Point(point.X + (double)element.GetValue(Canvas.LeftProperty), point.Y + (double)element.GetValue(Canvas.TopProperty));
            return point;
        }

        /// <summary>
        /// Each open window: its status line, both names (the highlighted one marked) and a line per
        /// ring with the letter of each square's picture.
        /// </summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (KeyValuePair<string, PluginWindow> window in _windows.Reverse())
                screen.Append(Screen(window.Key));
            return screen.ToString();
        }

        public string Screen(string side)
        {
            Canvas page = (Canvas)Window(side).Root;
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("[" + side + "] " + ((TextBlock)page.FindName("my_textblock")).Text);
            screen.AppendLine("  you: " + Name(page, "your_textblock") + "   opponent: " + Name(page, "opponent_textblock"));
            CChessBoard board = Board(Window(side));
            for (int ring = 0; board != null && ring < 4; ring++)
            {
                screen.Append("  ring " + (ring + 1) + ":");
                for (int square = 0; square < 16; square++)
                    screen.Append(" " + Letter(board.Squares[ring, square].Piece));
                screen.AppendLine();
            }
            return screen.ToString();
        }

        private static string Name(Canvas page, string name)
        {
            PlayerPicture picture = (PlayerPicture)page.FindName(name);
            return picture.Text + (((Rectangle)picture.FindName("border")).StrokeThickness > 0 ? " *" : "");
        }

        /// <summary>
        /// The letter of the piece's picture: upper case white, lower case black, '.' empty.
        /// </summary>
        private static string Letter(CChessPiece piece)
        {
            if (piece == null)
                return ".";
            string[] picture = piece.Image.Source.OriginalString.Split('_', '.');
            string letter = picture[1] == "knight" ? "n" : picture[1].Substring(0, 1);
            return picture[0] == "white" ? letter.ToUpperInvariant() : letter;
        }
    }
}
