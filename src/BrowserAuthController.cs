/*
 * Handles the token reply of an OAuth-style browser login and builds the signature base string
 * that gets signed. OnTokenResponse passes its handlers to the response connection, clears the
 * connection, and parses the reply into a go. It keeps oauth_token and oauth_token_secret in
 * fields and then navigates to a URL built from afs() with the token and verifier.
 * BuildSignatureBaseString joins the method, the URI and the sorted parameters in the
 * METHOD&uri&params form.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Text;
using Pridavex.GarneMex.API.Model;

internal sealed partial class BrowserAuthController : ge
{
    private void OnTokenResponse(object sender, ResponseEventArgs e)
    {
        e.ail().__nc5ae429caa2754d3bdae0ded(new EventHandler<ResponseEventArgs>(this.OnTokenResponse));
        e.ail().__n649228a52440dc9884882aa8(new EventHandler<ResponseEventArgs>(this.afp));
        this.afp((HttpConnectionBase)null);
        go tokenResponse = new go(e.aim(), ge.beq(e.aim()), this.afr());
        this.aex(tokenResponse);
        // Token fields are only set, and navigation only happens, when aex() yields an object
        // after the assignment.
        if (this.aex() != null)
        {
            this.afe = tokenResponse.bfg("oauth_token");
            this.aff = tokenResponse.bfg("oauth_token_secret");
            TraceLog.WriteMessage("Token received.");
            TraceLog.WriteMessage("TokenSecret received.");
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("oauth_token", an.oo(this.afe));
            dictionary.Add("oauth_verifier", an.oo(this.ben()));
            // The state becomes Authenticating before navigation starts, so listeners see it
            // before the next page loads.
            this.aey(gd.Authenticating);
            this.aex().__nc9ff44fd7012bb5ca676c198(ge.aex(this.afs(), dictionary));
        }
    }
    private static string BuildSignatureBaseString(string httpMethod, string uri, Dictionary<string, string> parameters)
    {
        if (string.IsNullOrEmpty(httpMethod))
        {
            throw new ArgumentNullException("httpMethod");
        }
        if (string.IsNullOrEmpty(uri))
        {
            throw new ArgumentNullException("uri");
        }
        // An empty dictionary is rejected as well as null, because the base string always needs a
        // parameter part.
        if (parameters == null || parameters.Count == 0)
        {
            throw new ArgumentNullException("sortedKeyValuePairs");
        }
        StringBuilder stringBuilder = new StringBuilder();
        StringBuilder stringBuilder2 = new StringBuilder();
        // The method is upper-cased, so "post" becomes "POST".
        stringBuilder.Append(httpMethod.ToUpper());
        stringBuilder.Append('&');
        stringBuilder.Append(an.op(uri));
        stringBuilder.Append('&');
        int num = 0;
        List<string> list = new List<string>(parameters.Keys);
        // Keys are sorted case-insensitively with invariant culture. For example, oauth_token and
        // oauth_nonce come out as oauth_nonce first. A dictionary cannot hold duplicate keys, so
        // no ties by value arise.
        list.Sort(StringComparer.InvariantCultureIgnoreCase);
        foreach (string current in list)
        {
            if (num > 0)
            {
                stringBuilder2.Append('&');
            }
            stringBuilder2.Append(an.op(current));
            stringBuilder2.Append('=');
            stringBuilder2.Append(an.op(parameters[current]));
            num++;
        }
        // The joined string, in which each key and value already went through an.op, goes through
        // an.op once more as a whole. For GET, u and {b:2, a:1} this gives
        // GET&op(u)&op(op(a)=op(1)&op(b)=op(2)).
        stringBuilder.Append(an.op(stringBuilder2.ToString()));
        TraceLog.WriteMessage("Base string is: " + stringBuilder.ToString());
        return stringBuilder.ToString();
    }
}
