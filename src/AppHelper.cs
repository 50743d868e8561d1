/// <summary>
/// Wraps a message in a span styled Tahoma 8.25pt, for short notices.
/// </summary>
public class AppHelper
{
    public static string OutputReport(string message)
    {
        return string.Format("<span style=\"font-family:Tahoma; font-size:8.25pt\">{0}</span>", message);
    }
}
