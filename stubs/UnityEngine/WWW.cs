// Stand-in for UnityEngine.WWW (web requests; no network connection is ever opened here). Each request
// is handed, when the WWW is made, to WWW.handler, which answers with a text or an error; the request is
// then done, so `yield return www` goes on at the next frame. By default the handler is the stand-in of
// the game's stats server (StatsServer.Answer in stubs/StatsServer); a host or a test may set another.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        // Stand-in only, not part of Unity: answers a request (url, post body or null for a GET) with a
        // text or an error (null when there is none).
        public static Func<string, byte[], (string text, string error)> handler = StatsServer.Answer;

        private readonly string _text;
        private readonly string _error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var answer = handler(url, postData);
            _text = answer.text ?? string.Empty;
            _error = answer.error;
        }

        public string text
        {
            get { return _text; }
        }

        public string error
        {
            get { return _error; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }
    }
}
