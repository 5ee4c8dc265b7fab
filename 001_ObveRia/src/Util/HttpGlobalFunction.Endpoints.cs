/*
 * Holds shared strings and numbers for HTTP calls: endpoint roots, a token path, an origin, the
 * access token and a page size.
 */
using System;

namespace ObveRia.Util
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Acr.UserDialogs;
    using ObveRia.Util;

    public static partial class HttpGlobalFunction
{
    public static String _SERVICEROOT_ENDPOINT = GlobalFunctions.BaseURLVB;
    public static String _MOBILE_ENDPIONT = GlobalFunctions.BaseURL;
    public static String _TOKEN_ENDPOINT = "token";
    private static String page_size = "";
    public static String _myOrigin = "";
    public static String _ACCESS_TOKEN = "";
    /// <summary>
    /// Uses 30 when page_size has no characters and otherwise parses it, so "50" would give 50.
    /// page_size is declared above this field so that it is set before this initializer reads it.
    /// </summary>
    public static int _PAGE_SIZE = (page_size.Length > 0) ? Convert.ToInt32(page_size) : 30;
}
}
