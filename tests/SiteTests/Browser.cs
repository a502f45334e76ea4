/*
 * Drives the site over one HttpClient whose cookie container keeps the session between requests.
 * Open and every post hand their response to Read, which records the page path, its HTML and the
 * current form fields. Each post starts from those fields, so Open must come first, and any field
 * a test sets is lost on the next response.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace SiteTests;

/// <summary>
/// Posts a page back as a browser does: its cookies, every field of the form with the values typed,
/// and __EVENTTARGET/__EVENTARGUMENT or the clicked ImageButton's .x/.y.
/// </summary>
public class Browser
{
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/"),
        Timeout = TimeSpan.FromMinutes(3),
    };
    public string Page { get; private set; }
    public string Html { get; private set; }
    public Dictionary<string, string> Fields { get; } = [];

    public static async Task<Browser> SignedIn()
    {
        var browser = new Browser();
        await browser.Open("AccountDeptUserid.aspx");
        await browser.Post("Button1", "Sign in");
        return browser;
    }

    public async Task Open(string path) => Read(await http.GetAsync(path));

    public Task Select(string list, string text) =>
        PostBack(list, "", (list, Options(list).First(o => o.Text == text).Value));

    public Task PostBack(string target, string argument = "", params (string, string)[] changes) =>
        Post(changes.Concat([("__EVENTTARGET", target), ("__EVENTARGUMENT", argument)]).ToArray());

    public Task ClickImage(string button) => Post((button + ".x", "5"), (button + ".y", "5"));

    public Task Post(string name, string value) => Post((name, value));

    async Task Post(params (string Name, string Value)[] changes)
    {
        // Both event fields start empty, so a value left in the page's hidden fields cannot fire
        // an event again; the changes then override any field.
        var form = new Dictionary<string, string>(Fields) { ["__EVENTTARGET"] = "", ["__EVENTARGUMENT"] = "" };
        foreach (var (name, value) in changes) form[name] = value;
        Read(await http.PostAsync(Page, new FormUrlEncodedContent(form)));
    }

    void Read(HttpResponseMessage response)
    {
        response.EnsureSuccessStatusCode();
        // The path comes from the final request, so after a followed redirect, later posts go to
        // the page actually shown.
        Page = response.RequestMessage.RequestUri.AbsolutePath.TrimStart('/');
        Html = response.Content.ReadAsStringAsync().Result;
        Fields.Clear();
        // Only text and hidden inputs are kept; a submit button is sent only when passed as a
        // change, as Post("Button1", ...) does.
        foreach (Match input in Regex.Matches(Html, @"<input (?=[^>]*type=""(?:text|hidden)"")[^>]*>"))
            Fields[Attribute(input.Value, "name")] = Attribute(input.Value, "value") ?? "";
        foreach (Match select in Regex.Matches(Html, @"<select name=""([^""]+)""[\s\S]*?</select>"))
        {
            var options = Options(select.Groups[1].Value);
            // A list with no selected option posts its first option, as a browser does; a list
            // without options is left out of the form.
            if (options.Count > 0) Fields[select.Groups[1].Value] = options.Where(o => o.Selected).DefaultIfEmpty(options[0]).First().Value;
        }
    }

    /// <summary>The options of a list that the page shows, an empty list where it shows none.</summary>
    public List<(string Text, string Value, bool Selected)> Options(string list)
    {
        var select = Regex.Match(Html, $@"<select name=""{Regex.Escape(list)}""[\s\S]*?</select>").Value;
        return Regex.Matches(select, @"<option([^>]*)>([^<]*)</option>")
            .Select(o => (WebUtility.HtmlDecode(o.Groups[2].Value), Attribute(o.Value, "value"), o.Groups[1].Value.Contains("selected")))
            .ToList();
    }

    public List<string> Texts(string list) => Options(list).Select(o => o.Text).ToList();

    /// <summary>
    /// Only elements rendered with this id match, so a control that the server does not render
    /// reads as not shown.
    /// </summary>
    public bool Shows(string id) => Html.Contains($"id=\"{id}\"");

    static string Attribute(string tag, string name)
    {
        var match = Regex.Match(tag, $@"\b{name}=""([^""]*)""");
        return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
    }
}
