/*
 * Opens the Twitter or LINE web share page in the browser, with the text and link percent-encoded
 * into its query string.
 */
using System;
using UnityEngine;

//	SNSへのシェア
public static class PostShare
{
    public static void ToTwitter(string _text, string _url)
    {
        Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(_text) + "&url=" + Uri.EscapeDataString(_url));
    }

    public static void ToLINE(string _text)
    {
        Application.OpenURL("https://line.me/R/msg/text/?" + Uri.EscapeDataString(_text));
    }
}
