using System.Net;
using System.Net.Sockets;
using I2.Loc;

/// <summary>
/// Text helpers: a term in the current language filled with its arguments, IP checks, and
/// StripParenthesis, which drops a trailing "(...)" from an object's name, e.g. "Laser(Clone)".
/// </summary>
public static class StringHelper
{
    /// <summary>
    /// The term's translation, or the term itself without one, formatted with args.
    /// </summary>
    public static string Localize(string term, params object[] args)
    {
        string text = LocalizationManager.GetTermTranslation(term) ?? term;
        return args.Length > 0 ? string.Format(text, args) : text;
    }

    /// <summary>
    /// True for four dot-separated numbers from 0 to 255.
    /// </summary>
    public static bool IsValidIP(string ip)
    {
        IPAddress address;
        return ip.Split('.').Length == 4 && IPAddress.TryParse(ip, out address) && address.AddressFamily == AddressFamily.InterNetwork;
    }

    public static string StripParenthesis(this string text)
    {
        int open = text.LastIndexOf('(');
        if (open < 0 || !text.EndsWith(")"))
            return text;
        return text.Substring(0, open).TrimEnd();
    }
}
