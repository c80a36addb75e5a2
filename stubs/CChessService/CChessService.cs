// Stand-in for the game's web service, which these machines lack: the operations the proxy
// CChessSkeleton calls, kept in memory, on the proxy's own data classes. Its time is the plug-in
// clock's, in unix seconds; the caller is the browser session of the call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser.Net;
using CircularChess.CChessProxy;

namespace CircularChessWebsite
{
    public class CChessService
    {
        /// <summary>
        /// Seconds without a call after which a player is offline.
        /// </summary>
        private const int inactivity_limit = 15;

        private readonly Dictionary<object, CChessPlayer> _sessions = new Dictionary<object, CChessPlayer>();
        private readonly List<CChessPlayer> _players = new List<CChessPlayer>();
        private readonly List<CChessGamesPlayers> _seats = new List<CChessGamesPlayers>();
        private readonly List<CChessMove> _moves = new List<CChessMove>();
        private readonly List<ChatMessage> _messages = new List<ChatMessage>();
        private long _last_game_id;

        private static int Now
        {
            get { return (int)(PluginClock.Now / 1000); }
        }

        /// <summary>
        /// The calling session's player, marked active.
        /// </summary>
        private CChessPlayer Caller()
        {
            CChessPlayer player;
            if (!_sessions.TryGetValue(SoapHttpClientProtocol.CallerSession, out player))
                throw new InvalidOperationException("Not logged in.");
            player.last_activity = Now;
            return player;
        }

        private static bool IsOnline(CChessPlayer player)
        {
            return Now - player.last_activity < inactivity_limit;
        }

        public void Login(CChessPlayer new_player)
        {
            CChessPlayer player = new CChessPlayer() { player_id = _players.Count + 1, player_nick = new_player.player_nick, last_activity = Now };
            _players.Add(player);
            _sessions[SoapHttpClientProtocol.CallerSession] = player;
        }

        public void UpdateUserActivity()
        {
            Caller();
        }

        public CChessPlayer[] GetOnlineUsers()
        {
            Caller();
            return _players.Where(IsOnline).ToArray();
        }

        public void SendMessage(string message)
        {
            CChessPlayer writer = Caller();
            _messages.Add(new ChatMessage() { message_id = _messages.Count + 1, message_writer = writer.player_id, writer_nick = writer.player_nick, message_content = message, sent_timestamp = Now });
        }

        public ChatMessage[] GetNewMessages(int unix_timestamp)
        {
            Caller();
            return _messages.Where(m => m.sent_timestamp > unix_timestamp).ToArray();
        }

        public ChatMessage[] GetLastNMessages(int n)
        {
            Caller();
            return _messages.Skip(_messages.Count - Math.Max(n, 0)).ToArray();
        }

        public void CreateNewGame(CChessGameColors color)
        {
            Seat(++_last_game_id, color);
        }

        public void AddToGame(long game_id, CChessGameColors color)
        {
            if (!_seats.Any(s => s.game_id == game_id))
                throw new ArgumentException("There is no game " + game_id + ".");
            if (_seats.Any(s => s.game_id == game_id && s.color == (byte)(color + 1)))
                throw new ArgumentException("The " + color + " seat of game " + game_id + " is taken.");
            Seat(game_id, color);
        }

        /// <summary>
        /// Seats the caller; the color byte is 1 for white and 2 for black, as CChessColors.
        /// </summary>
        private void Seat(long game_id, CChessGameColors color)
        {
            CChessPlayer player = Caller();
            _seats.Add(new CChessGamesPlayers() { game_id = game_id, player_id = player.player_id, player_nick = player.player_nick, color = (byte)(color + 1) });
        }

        public CChessGamesPlayers[] GetCurrentGamePlayers()
        {
            Caller();
            return _seats.ToArray();
        }

        /// <summary>
        /// The caller's seat in its newest game, or null.
        /// </summary>
        public CChessGamesPlayers GetYou()
        {
            CChessPlayer player = Caller();
            return _seats.LastOrDefault(s => s.player_id == player.player_id);
        }

        /// <summary>
        /// The other seat of the caller's game while that player is online, or null.
        /// </summary>
        public CChessGamesPlayers GetOpponent()
        {
            CChessGamesPlayers you = GetYou();
            if (you == null)
                return null;
            return _seats.FirstOrDefault(s => s.game_id == you.game_id && s.player_id != you.player_id
                && IsOnline(_players.First(p => p.player_id == s.player_id)));
        }

        public long MovePiece(CChessMove move)
        {
            Caller();
            move.move_id = _moves.Count + 1;
            _moves.Add(move);
            return move.move_id;
        }

        /// <summary>
        /// The first move of the caller's game after the given move, or null.
        /// </summary>
        public CChessMove GetLastMove(long last_move_id)
        {
            CChessGamesPlayers you = GetYou();
            return _moves.FirstOrDefault(m => you != null && m.game_id == you.game_id && m.move_id > last_move_id);
        }

        public CChessMove[] GetAllMoves(long game_id)
        {
            Caller();
            return _moves.Where(m => m.game_id == game_id).ToArray();
        }
    }
}
