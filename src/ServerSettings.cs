using System;

/// <summary>
/// Where the game's web server is: the GAME_SERVER_URL setting (environment), by default this
/// machine's port 8080. DOMAIN ends with a slash, so a path follows it directly.
/// </summary>
public static class ServerSettings
{
    public static string DOMAIN
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url))
                url = "http://127.0.0.1:8080/";
            return url.EndsWith("/") ? url : url + "/";
        }
    }
}
