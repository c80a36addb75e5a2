/*
 * These xUnit tests drive a CChessService registered under "CChessService.svc" through two client
 * proxies, one per player window, covering lobby, moves, chat, online presence and errors. Most
 * tests first seat both players via Lobby, then mix blocking calls with Begin/End pairs. An async
 * callback has not fired before PluginClock.Advance is called, so each Begin is followed by
 * Advance before its End. xUnit builds a new instance per test, so registration and proxies are
 * fresh each time and Dispose closes both windows afterwards.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Browser.Net;
using CircularChess.CChessProxy;
using CircularChessWebsite;
using Xunit;

namespace Tests
{
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Each player has its own window, and Proxy builds that player's proxy inside it.
        /// </summary>
        private readonly PluginWindow _white_window = new PluginWindow(AppContext.BaseDirectory);
        private readonly PluginWindow _black_window = new PluginWindow(AppContext.BaseDirectory);
        private readonly CChessSkeleton _white;
        private readonly CChessSkeleton _black;

        public ServiceTests()
        {
            // The service must be registered before the proxies are built; a url that was never
            // registered, such as "Nowhere.svc" in the last test, makes calls throw WebException.
            SoapHttpClientProtocol.RegisterService("CChessService.svc", new CChessService());
            _white = Proxy(_white_window, "CChessService.svc");
            _black = Proxy(_black_window, "CChessService.svc");
        }

        public void Dispose()
        {
            _white_window.Close();
            _black_window.Close();
        }

        private static CChessSkeleton Proxy(PluginWindow window, string url)
        {
            CChessSkeleton proxy = null;
            // The proxy is assigned inside the delegate, so this returns null unless Run has
            // invoked it before returning.
            window.Run(delegate { proxy = new CChessSkeleton() { Url = url }; });
            return proxy;
        }

        /// <summary>
        /// White logs in and opens a game as White, then black finds it as the only seat listed and
        /// joins as Black. Single throws unless exactly one seat is listed, which makes the setup
        /// fail fast.
        /// </summary>
        private long Lobby()
        {
            _white.Login(new CChessPlayer() { player_nick = "alice" });
            _white.CreateNewGame(CChessGameColors.White);
            _black.Login(new CChessPlayer() { player_nick = "bob" });
            long game_id = _black.GetCurrentGamePlayers().Single().game_id;
            _black.AddToGame(game_id, CChessGameColors.Black);
            return game_id;
        }

        private static CChessMove Move(long game_id, byte piece_id, byte ring, byte square)
        {
            return new CChessMove() { game_id = game_id, piece_id = piece_id, destination_ring = ring, destination_square = square };
        }

        [Fact]
        public void Two_players_log_in_open_and_join_a_game_and_see_each_other()
        {
            _white.Login(new CChessPlayer() { player_nick = "alice" });
            _white.CreateNewGame(CChessGameColors.White);
            bool called = false;
            // The callback does not run at the Begin call; it runs only after Advance(0) below,
            // and the "state" object comes back as AsyncState.
            IAsyncResult login = _black.BeginLogin(new CChessPlayer() { player_nick = "bob" }, delegate { called = true; }, "state");
            Assert.False(called);
            PluginClock.Advance(0);
            Assert.True(called);
            Assert.Equal("state", login.AsyncState);
            _black.EndLogin(login);

            IAsyncResult players = _black.BeginGetCurrentGamePlayers(null, null);
            PluginClock.Advance(0);
            CChessGamesPlayers seat = _black.EndGetCurrentGamePlayers(players).Single();
            // White's seat reports colour 1; black's seat reports colour 2 after joining.
            Assert.Equal(("alice", (byte)1), (seat.player_nick, seat.color));
            _black.EndAddToGame(_black.BeginAddToGame(seat.game_id, CChessGameColors.Black, null, null));
            PluginClock.Advance(0);

            Assert.Equal(2, _white.GetCurrentGamePlayers().Count(s => s.game_id == seat.game_id));
            Assert.Equal(("alice", (byte)1), (_white.GetYou().player_nick, _white.GetYou().color));
            IAsyncResult you = _black.BeginGetYou(null, null);
            IAsyncResult opponent = _black.BeginGetOpponent(null, null);
            PluginClock.Advance(0);
            Assert.Equal(("bob", (byte)2, seat.game_id), (_black.EndGetYou(you).player_nick, _black.EndGetYou(you).color, _black.EndGetYou(you).game_id));
            Assert.Equal("alice", _black.EndGetOpponent(opponent).player_nick);
            Assert.Equal("bob", _white.GetOpponent().player_nick);
        }

        [Fact]
        public void Moves_come_back_one_after_another_and_all_in_order()
        {
            long game_id = Lobby();
            long first = _white.MovePiece(Move(game_id, 2, 1, 3));
            IAsyncResult sent = _black.BeginMovePiece(Move(game_id, 3, 1, 5), null, null);
            PluginClock.Advance(0);
            long second = _black.EndMovePiece(sent);
            // Move ids rise with each move, so the later move has the larger id.
            Assert.True(second > first);

            // GetLastMove returns the move after the given id: 0 yields the first move, first
            // yields black's piece 3 to ring 1 square 5, and second yields null because nothing
            // follows it.
            Assert.Equal(first, _black.GetLastMove(0).move_id);
            Assert.Equal((3, 1, 5), ((int)_white.GetLastMove(first).piece_id, (int)_white.GetLastMove(first).destination_ring, (int)_white.GetLastMove(first).destination_square));
            IAsyncResult last = _white.BeginGetLastMove(second, null, null);
            PluginClock.Advance(0);
            Assert.Null(_white.EndGetLastMove(last));

            IAsyncResult all = _black.BeginGetAllMoves(game_id, null, null);
            PluginClock.Advance(0);
            Assert.Equal(new long[] { first, second }, _black.EndGetAllMoves(all).Select(m => m.move_id));
            // A game id with no moves gives an empty list rather than an error.
            Assert.Empty(_white.GetAllMoves(game_id + 1));
        }

        [Fact]
        public void Chat_lines_come_back_and_a_silent_player_drops_out()
        {
            Lobby();
            _white.SendMessage("hi");
            // The first message's timestamp is the lower bound for GetNewMessages, so after the
            // 2000 clock advance only bob's line is returned.
            int sent = _white.GetLastNMessages(1).Single().sent_timestamp;
            PluginClock.Advance(2000);
            _black.EndSendMessage(_black.BeginSendMessage("hello", null, null));
            PluginClock.Advance(0);

            ChatMessage news = _white.GetNewMessages(sent).Single();
            Assert.Equal(("bob", "hello"), (news.writer_nick, news.message_content));
            // Messages come back oldest first, with the count taking the most recent ones; 0 and
            // -1 give empty lists.
            Assert.Equal(new[] { "hi", "hello" }, _black.GetLastNMessages(5).Select(m => m.message_content));
            Assert.Equal("hello", _black.GetLastNMessages(1).Single().message_content);
            Assert.Empty(_black.GetLastNMessages(0));
            Assert.Empty(_black.GetLastNMessages(-1));
            Assert.Equal(new[] { "alice", "bob" }, _white.GetOnlineUsers().Select(p => p.player_nick));

            // Black is idle for 16000 in total while white refreshes its activity after 10000, so
            // after another 6000 only alice is still listed online.
            PluginClock.Advance(10000);
            _white.UpdateUserActivity();
            PluginClock.Advance(6000);
            Assert.Equal("alice", _white.GetOnlineUsers().Single().player_nick);
            Assert.Null(_white.GetOpponent());
            Assert.Equal("alice", _black.GetOpponent().player_nick);
            Assert.Equal("bob", _white.GetOpponent().player_nick);
        }

        [Fact]
        public void Unknown_games_taken_colours_and_unknown_urls_are_WebExceptions()
        {
            long game_id = Lobby();
            // Joining a game id that does not exist, or a colour already taken, surfaces as a
            // WebException whose message names the cause.
            Assert.Contains("no game", Assert.Throws<WebException>(() => _white.AddToGame(game_id + 1, CChessGameColors.Black)).Message);
            IAsyncResult taken = _black.BeginAddToGame(game_id, CChessGameColors.White, null, null);
            PluginClock.Advance(0);
            Assert.Contains("taken", Assert.Throws<WebException>(() => _black.EndAddToGame(taken)).Message);

            CChessSkeleton lost = Proxy(_white_window, "Nowhere.svc");
            Assert.Throws<WebException>(() => lost.GetYou());
        }
    }
}
