/*
 * Lists the two side colours, White and Black, as named constants.
 */
namespace CircularChess.CChessProxy
{
    public enum CChessGameColors
    {
        White,
        Black
    }
}
