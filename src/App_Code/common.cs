using System.Web.Configuration;

/// <summary>
/// The site's settings shared by its pages.
/// </summary>
public class common
{
    /// <summary>
    /// The connection string of web.config.
    /// </summary>
    public static string connect()
    {
        return WebConfigurationManager.ConnectionStrings["hospitaldb"].ConnectionString;
    }
}
