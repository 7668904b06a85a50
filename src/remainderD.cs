using System;

/// <summary>
/// Immutable pair of reminder text and time; default instance holds null text.
/// </summary>
public struct remainderD{
    private string strRemainder;
    private DateTime dtTime;
    public remainderD(string str1, DateTime t) {
        strRemainder = str1;
        dtTime = t;
    }
    public DateTime getDt() {
        return dtTime;
    }
    public string getRemainder() {
        return strRemainder;
    }
}
