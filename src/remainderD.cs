using System;

/// <summary>
/// Immutable pair of inventory remainder text and time; default instance holds null text.
/// </summary>
public struct remainderD{
    private string strRemainder;
    private DateTime dtTime;
    public remainderD(string remainder, DateTime time) {
        strRemainder = remainder;
        dtTime = time;
    }
    public DateTime getDt() {
        return dtTime;
    }
    public string getRemainder() {
        return strRemainder;
    }
}
