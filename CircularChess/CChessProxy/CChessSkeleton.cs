/*
 * Client-side proxy for a web service that exposes login, chat, game and move operations, plus the
 * data classes it sends and receives. Each operation goes through the SoapHttpClientProtocol base
 * class. The blocking form calls Invoke and waits. The Begin form calls BeginInvoke and returns an
 * IAsyncResult, which must later be handed to the matching End form that calls EndInvoke. Invoke
 * and EndInvoke both yield an object array, and the methods that return something cast its first
 * element to the declared type. The data classes are plain property bags that refer to each other
 * both by id fields and by object references.
 */
namespace CircularChess.CChessProxy {
    using System;
    using ServiceParameter = System.Windows.Browser.Net.SoapHttpClientProtocol.ServiceParameter;
    
    /// <summary>
    /// Every web method name passed as the first argument, and every ServiceParameter name, is a
    /// string that has to match the service's own names. Renaming a C# method here changes nothing
    /// on the wire, but editing one of these strings does.
    /// </summary>
    public class CChessSkeleton : System.Windows.Browser.Net.SoapHttpClientProtocol {
        /// <summary>
        /// Every new instance starts with this fixed endpoint. To reach another host, assign Url
        /// after construction and before the first call.
        /// </summary>
        public CChessSkeleton() {
            this.Url = "http://localhost:2627/CircularChessWebsite/CChessSkeleton.asmx";
        }
        
        /// <summary>
        /// Sends the whole player object as the single parameter new_player. typeof(void) tells
        /// Invoke to expect no result, so nothing is read from the returned array.
        /// </summary>
        public void Login(CChessPlayer new_player) {
            this.Invoke("Login", new ServiceParameter[] {
                        new ServiceParameter("new_player", new_player)}, typeof(void));
        }
        
        /// <summary>
        /// Starts the same Login request without blocking the caller. The callback and asyncState
        /// are handed straight to BeginInvoke.
        /// </summary>
        public System.IAsyncResult BeginLogin(CChessPlayer new_player, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Login", new ServiceParameter[] {
                        new ServiceParameter("new_player", new_player)}, typeof(void), callback, asyncState);
        }
        
        /// <summary>
        /// Completes a request started by BeginLogin, using the IAsyncResult that BeginLogin
        /// returned. The result array from EndInvoke is discarded because Login returns nothing.
        /// </summary>
        public void EndLogin(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// The request carries an empty parameter array, so nothing in the call itself names a
        /// player.
        /// </summary>
        public void UpdateUserActivity() {
            this.Invoke("UpdateUserActivity", new ServiceParameter[0], typeof(void));
        }
        
        /// <summary>
        /// Non-blocking form of UpdateUserActivity; finish it with EndUpdateUserActivity and the
        /// IAsyncResult returned here.
        /// </summary>
        public System.IAsyncResult BeginUpdateUserActivity(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateUserActivity", new ServiceParameter[0], typeof(void), callback, asyncState);
        }
        
        public void EndUpdateUserActivity(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Reads the first element of the result array and casts it to CChessPlayer[]. If that
        /// element is null, the cast succeeds and the method returns null rather than an empty
        /// array.
        /// </summary>
        public CChessPlayer[] GetOnlineUsers() {
            object[] results = this.Invoke("GetOnlineUsers", new ServiceParameter[0], typeof(CChessPlayer[]));
            return ((CChessPlayer[])(results[0]));
        }
        
        /// <summary>
        /// Starts GetOnlineUsers asynchronously, declaring CChessPlayer[] as the expected result
        /// type so EndInvoke can deserialize it.
        /// </summary>
        public System.IAsyncResult BeginGetOnlineUsers(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOnlineUsers", new ServiceParameter[0], typeof(CChessPlayer[]), callback, asyncState);
        }
        
        /// <summary>
        /// Applies the same first-element cast as GetOnlineUsers to the array EndInvoke returns
        /// once the request from BeginGetOnlineUsers completes.
        /// </summary>
        public CChessPlayer[] EndGetOnlineUsers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CChessPlayer[])(results[0]));
        }
        
        /// <summary>
        /// Only the text is sent, as the parameter named message; no writer id or timestamp goes
        /// with it from this side.
        /// </summary>
        public void SendMessage(string message) {
            this.Invoke("SendMessage", new ServiceParameter[] {
                        new ServiceParameter("message", message)}, typeof(void));
        }
        
        /// <summary>
        /// Non-blocking SendMessage; pair it with EndSendMessage.
        /// </summary>
        public System.IAsyncResult BeginSendMessage(string message, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendMessage", new ServiceParameter[] {
                        new ServiceParameter("message", message)}, typeof(void), callback, asyncState);
        }
        
        public void EndSendMessage(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// The int argument has the same type as ChatMessage.sent_timestamp and
        /// CChessPlayer.last_activity, so a timestamp read from a received message can be passed
        /// back here without conversion.
        /// </summary>
        public ChatMessage[] GetNewMessages(int unix_timestamp) {
            object[] results = this.Invoke("GetNewMessages", new ServiceParameter[] {
                        new ServiceParameter("unix_timestamp", unix_timestamp)}, typeof(ChatMessage[]));
            return ((ChatMessage[])(results[0]));
        }
        
        /// <summary>
        /// Starts GetNewMessages with the same single unix_timestamp parameter and the
        /// ChatMessage[] result type.
        /// </summary>
        public System.IAsyncResult BeginGetNewMessages(int unix_timestamp, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNewMessages", new ServiceParameter[] {
                        new ServiceParameter("unix_timestamp", unix_timestamp)}, typeof(ChatMessage[]), callback, asyncState);
        }
        
        /// <summary>
        /// Like the blocking form, yields null when the result element is null.
        /// </summary>
        public ChatMessage[] EndGetNewMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ChatMessage[])(results[0]));
        }
        
        /// <summary>
        /// n is forwarded unchanged as the single parameter named n. The result is cast to
        /// ChatMessage[] in the same way as in GetNewMessages.
        /// </summary>
        public ChatMessage[] GetLastNMessages(int n) {
            object[] results = this.Invoke("GetLastNMessages", new ServiceParameter[] {
                        new ServiceParameter("n", n)}, typeof(ChatMessage[]));
            return ((ChatMessage[])(results[0]));
        }
        
        /// <summary>
        /// Non-blocking GetLastNMessages; the result is read later by EndGetLastNMessages.
        /// </summary>
        public System.IAsyncResult BeginGetLastNMessages(int n, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLastNMessages", new ServiceParameter[] {
                        new ServiceParameter("n", n)}, typeof(ChatMessage[]), callback, asyncState);
        }
        
        public ChatMessage[] EndGetLastNMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ChatMessage[])(results[0]));
        }
        
        /// <summary>
        /// color is sent as a CChessGameColors value, while CChessGamesPlayers.color comes back as
        /// a byte. Comparing a chosen color with a returned one therefore needs a conversion.
        /// </summary>
        public void CreateNewGame(CChessGameColors color) {
            this.Invoke("CreateNewGame", new ServiceParameter[] {
                        new ServiceParameter("color", color)}, typeof(void));
        }
        
        /// <summary>
        /// Non-blocking CreateNewGame with the same color parameter.
        /// </summary>
        public System.IAsyncResult BeginCreateNewGame(CChessGameColors color, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateNewGame", new ServiceParameter[] {
                        new ServiceParameter("color", color)}, typeof(void), callback, asyncState);
        }
        
        public void EndCreateNewGame(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Returns an array of player-to-game link records. The call passes no game id, so the
        /// caller does not pick which game they belong to.
        /// </summary>
        public CChessGamesPlayers[] GetCurrentGamePlayers() {
            object[] results = this.Invoke("GetCurrentGamePlayers", new ServiceParameter[0], typeof(CChessGamesPlayers[]));
            return ((CChessGamesPlayers[])(results[0]));
        }
        
        /// <summary>
        /// Starts GetCurrentGamePlayers with an empty parameter array.
        /// </summary>
        public System.IAsyncResult BeginGetCurrentGamePlayers(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCurrentGamePlayers", new ServiceParameter[0], typeof(CChessGamesPlayers[]), callback, asyncState);
        }
        
        /// <summary>
        /// Casts the first element of the completed result to CChessGamesPlayers[]; a null element
        /// gives null.
        /// </summary>
        public CChessGamesPlayers[] EndGetCurrentGamePlayers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CChessGamesPlayers[])(results[0]));
        }
        
        /// <summary>
        /// Parameters are sent in the order game_id, then color. game_id is a long, the same type
        /// as CChessGame.game_id and CChessGamesPlayers.game_id, so an id read from a returned
        /// record can be passed in directly.
        /// </summary>
        public void AddToGame(long game_id, CChessGameColors color) {
            this.Invoke("AddToGame", new ServiceParameter[] {
                        new ServiceParameter("game_id", game_id),
                        new ServiceParameter("color", color)}, typeof(void));
        }
        
        /// <summary>
        /// Non-blocking AddToGame with the same two parameters in the same order.
        /// </summary>
        public System.IAsyncResult BeginAddToGame(long game_id, CChessGameColors color, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddToGame", new ServiceParameter[] {
                        new ServiceParameter("game_id", game_id),
                        new ServiceParameter("color", color)}, typeof(void), callback, asyncState);
        }
        
        public void EndAddToGame(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Returns a single CChessGamesPlayers record rather than an array; a null result element
        /// gives null.
        /// </summary>
        public CChessGamesPlayers GetOpponent() {
            object[] results = this.Invoke("GetOpponent", new ServiceParameter[0], typeof(CChessGamesPlayers));
            return ((CChessGamesPlayers)(results[0]));
        }
        
        public System.IAsyncResult BeginGetOpponent(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOpponent", new ServiceParameter[0], typeof(CChessGamesPlayers), callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetOpponent and casts the first element to a single record, not an array.
        /// </summary>
        public CChessGamesPlayers EndGetOpponent(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CChessGamesPlayers)(results[0]));
        }
        
        /// <summary>
        /// Same shape as GetOpponent, differing only in the web method name it calls.
        /// </summary>
        public CChessGamesPlayers GetYou() {
            object[] results = this.Invoke("GetYou", new ServiceParameter[0], typeof(CChessGamesPlayers));
            return ((CChessGamesPlayers)(results[0]));
        }
        
        public System.IAsyncResult BeginGetYou(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetYou", new ServiceParameter[0], typeof(CChessGamesPlayers), callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetYou with the same single-record cast as GetYou.
        /// </summary>
        public CChessGamesPlayers EndGetYou(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CChessGamesPlayers)(results[0]));
        }
        
        /// <summary>
        /// The (long) cast unboxes the first result element. Unlike the methods that return arrays
        /// or records, a null element therefore throws instead of yielding null. The returned long
        /// has the type of move_id and of the last_move_id parameter of GetLastMove.
        /// </summary>
        public long MovePiece(CChessMove move) {
            object[] results = this.Invoke("MovePiece", new ServiceParameter[] {
                        new ServiceParameter("move", move)}, typeof(long));
            return ((long)(results[0]));
        }
        
        /// <summary>
        /// Starts MovePiece, declaring long as the expected result type.
        /// </summary>
        public System.IAsyncResult BeginMovePiece(CChessMove move, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MovePiece", new ServiceParameter[] {
                        new ServiceParameter("move", move)}, typeof(long), callback, asyncState);
        }
        
        /// <summary>
        /// Same unboxing as MovePiece: the result element has to be a boxed long, or the cast
        /// throws.
        /// </summary>
        public long EndMovePiece(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((long)(results[0]));
        }
        
        /// <summary>
        /// last_move_id is a long like CChessMove.move_id, so the value returned by MovePiece or
        /// the move_id of a received move can be passed here. The result is a single move, or null
        /// if the element is null.
        /// </summary>
        public CChessMove GetLastMove(long last_move_id) {
            object[] results = this.Invoke("GetLastMove", new ServiceParameter[] {
                        new ServiceParameter("last_move_id", last_move_id)}, typeof(CChessMove));
            return ((CChessMove)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking GetLastMove with the same long parameter.
        /// </summary>
        public System.IAsyncResult BeginGetLastMove(long last_move_id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLastMove", new ServiceParameter[] {
                        new ServiceParameter("last_move_id", last_move_id)}, typeof(CChessMove), callback, asyncState);
        }
        
        public CChessMove EndGetLastMove(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CChessMove)(results[0]));
        }
        
        /// <summary>
        /// Sends game_id as a long and returns the CChessMove array from the first result element,
        /// or null if that element is null.
        /// </summary>
        public CChessMove[] GetAllMoves(long game_id) {
            object[] results = this.Invoke("GetAllMoves", new ServiceParameter[] {
                        new ServiceParameter("game_id", game_id)}, typeof(CChessMove[]));
            return ((CChessMove[])(results[0]));
        }
        
        /// <summary>
        /// Non-blocking GetAllMoves; pair it with EndGetAllMoves.
        /// </summary>
        public System.IAsyncResult BeginGetAllMoves(long game_id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAllMoves", new ServiceParameter[] {
                        new ServiceParameter("game_id", game_id)}, typeof(CChessMove[]), callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetAllMoves with the same CChessMove[] cast.
        /// </summary>
        public CChessMove[] EndGetAllMoves(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CChessMove[])(results[0]));
        }
    }
    
    /// <summary>
    /// Plain data record for a player. Every property only reads or writes its backing field, with
    /// no checks. The three arrays of related moves, messages and game links stay null unless
    /// something assigns them.
    /// </summary>
    public class CChessPlayer {
        
        private long player_idField;
        
        private string player_nickField;
        
        private int last_activityField;
        
        private CChessMove[] cChessMovesField;
        
        private ChatMessage[] chatMessagesField;
        
        private CChessGamesPlayers[] cChessGamesPlayersField;
        
        public long player_id {
            get {
                return this.player_idField;
            }
            set {
                this.player_idField = value;
            }
        }
        
        public string player_nick {
            get {
                return this.player_nickField;
            }
            set {
                this.player_nickField = value;
            }
        }
        
        /// <summary>
        /// last_activity is an int, the same type as ChatMessage.sent_timestamp and the
        /// unix_timestamp parameter of GetNewMessages.
        /// </summary>
        public int last_activity {
            get {
                return this.last_activityField;
            }
            set {
                this.last_activityField = value;
            }
        }
        
        public CChessMove[] CChessMoves {
            get {
                return this.cChessMovesField;
            }
            set {
                this.cChessMovesField = value;
            }
        }
        
        public ChatMessage[] ChatMessages {
            get {
                return this.chatMessagesField;
            }
            set {
                this.chatMessagesField = value;
            }
        }
        
        public CChessGamesPlayers[] CChessGamesPlayers {
            get {
                return this.cChessGamesPlayersField;
            }
            set {
                this.cChessGamesPlayersField = value;
            }
        }
    }
    
    /// <summary>
    /// Move record in which piece_id, destination_ring and destination_square are bytes, so each
    /// holds 0 to 255. player_id and game_id tie the move to a player and a game by id.
    /// </summary>
    public class CChessMove {
        
        private long move_idField;
        
        private long game_idField;
        
        private byte piece_idField;
        
        private byte destination_ringField;
        
        private byte destination_squareField;
        
        private long player_idField;
        
        private CChessPlayer cChessPlayerField;
        
        private CChessGame cChessGameField;
        
        public long move_id {
            get {
                return this.move_idField;
            }
            set {
                this.move_idField = value;
            }
        }
        
        public long game_id {
            get {
                return this.game_idField;
            }
            set {
                this.game_idField = value;
            }
        }
        
        public byte piece_id {
            get {
                return this.piece_idField;
            }
            set {
                this.piece_idField = value;
            }
        }
        
        public byte destination_ring {
            get {
                return this.destination_ringField;
            }
            set {
                this.destination_ringField = value;
            }
        }
        
        public byte destination_square {
            get {
                return this.destination_squareField;
            }
            set {
                this.destination_squareField = value;
            }
        }
        
        public long player_id {
            get {
                return this.player_idField;
            }
            set {
                this.player_idField = value;
            }
        }
        
        /// <summary>
        /// The mover and game are held both as ids and as object references. Setting one does not
        /// change the other, so code that edits a move has to keep them consistent itself.
        /// </summary>
        public CChessPlayer CChessPlayer {
            get {
                return this.cChessPlayerField;
            }
            set {
                this.cChessPlayerField = value;
            }
        }
        
        public CChessGame CChessGame {
            get {
                return this.cChessGameField;
            }
            set {
                this.cChessGameField = value;
            }
        }
    }
    
    /// <summary>
    /// game_state is a plain byte with no meaning attached in this class. Moves and player links
    /// are held as arrays that stay null until assigned.
    /// </summary>
    public class CChessGame {
        
        private long game_idField;
        
        private byte game_stateField;
        
        private CChessMove[] cChessMovesField;
        
        private CChessGamesPlayers[] cChessGamesPlayersField;
        
        public long game_id {
            get {
                return this.game_idField;
            }
            set {
                this.game_idField = value;
            }
        }
        
        public byte game_state {
            get {
                return this.game_stateField;
            }
            set {
                this.game_stateField = value;
            }
        }
        
        public CChessMove[] CChessMoves {
            get {
                return this.cChessMovesField;
            }
            set {
                this.cChessMovesField = value;
            }
        }
        
        public CChessGamesPlayers[] CChessGamesPlayers {
            get {
                return this.cChessGamesPlayersField;
            }
            set {
                this.cChessGamesPlayersField = value;
            }
        }
    }
    
    /// <summary>
    /// Links one player to one game with a color. player_nick is carried next to player_id, so a
    /// nick can be shown without the CChessPlayer reference being filled in.
    /// </summary>
    public class CChessGamesPlayers {
        
        private string player_nickField;
        
        private long game_idField;
        
        private long player_idField;
        
        private byte colorField;
        
        private CChessPlayer cChessPlayerField;
        
        private CChessGame cChessGameField;
        
        public string player_nick {
            get {
                return this.player_nickField;
            }
            set {
                this.player_nickField = value;
            }
        }
        
        public long game_id {
            get {
                return this.game_idField;
            }
            set {
                this.game_idField = value;
            }
        }
        
        public long player_id {
            get {
                return this.player_idField;
            }
            set {
                this.player_idField = value;
            }
        }
        
        /// <summary>
        /// color is a raw byte here, not the CChessGameColors type used when choosing a color in
        /// CreateNewGame and AddToGame.
        /// </summary>
        public byte color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
        
        public CChessPlayer CChessPlayer {
            get {
                return this.cChessPlayerField;
            }
            set {
                this.cChessPlayerField = value;
            }
        }
        
        public CChessGame CChessGame {
            get {
                return this.cChessGameField;
            }
            set {
                this.cChessGameField = value;
            }
        }
    }
    
    /// <summary>
    /// Chat message record. message_writer is a long like CChessPlayer.player_id, and writer_nick
    /// is carried alongside it. sent_timestamp is an int, like the timestamp argument of
    /// GetNewMessages.
    /// </summary>
    public class ChatMessage {
        
        private string writer_nickField;
        
        private long message_idField;
        
        private long message_writerField;
        
        private string message_contentField;
        
        private int sent_timestampField;
        
        private CChessPlayer cChessPlayerField;
        
        public string writer_nick {
            get {
                return this.writer_nickField;
            }
            set {
                this.writer_nickField = value;
            }
        }
        
        public long message_id {
            get {
                return this.message_idField;
            }
            set {
                this.message_idField = value;
            }
        }
        
        public long message_writer {
            get {
                return this.message_writerField;
            }
            set {
                this.message_writerField = value;
            }
        }
        
        public string message_content {
            get {
                return this.message_contentField;
            }
            set {
                this.message_contentField = value;
            }
        }
        
        public int sent_timestamp {
            get {
                return this.sent_timestampField;
            }
            set {
                this.sent_timestampField = value;
            }
        }
        
        public CChessPlayer CChessPlayer {
            get {
                return this.cChessPlayerField;
            }
            set {
                this.cChessPlayerField = value;
            }
        }
    }
}
