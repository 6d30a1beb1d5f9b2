// Stand-in for the game's stats server (the web service behind GameServicesManager's URLs, not
// available here), answering the requests that UnityEngine.WWW hands it. Not part of any SDK. A GET of
// "<base>/info" answers {"status":"ok","time":<unix seconds>}; a POST is kept in a public static list
// (action = the last URL segment, body as UTF-8 text) that tests can read and clear, and answers
// {"result":"ok"}. Any other GET answers the error "404 Not Found".
using System;
using System.Collections.Generic;
using System.Text;

public static class StatsServer
{
    // Test-only: every POST received, in order.
    public static readonly List<(string action, string body)> posts = new List<(string action, string body)>();

    public static (string text, string error) Answer(string url, byte[] body)
    {
        var path = url.Split('?')[0].TrimEnd('/');
        var action = path.Substring(path.LastIndexOf('/') + 1);
        if (body != null)
        {
            posts.Add((action, Encoding.UTF8.GetString(body)));
            return ("{\"result\":\"ok\"}", null);
        }
        if (action == "info")
        {
            return ("{\"status\":\"ok\",\"time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}", null);
        }
        return (null, "404 Not Found");
    }
}
