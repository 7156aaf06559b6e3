/*
 * Drives the challan edit page over HTTP. It keeps the last response's HTML and its form fields,
 * so a test can change Fields and post them back. One cookie container is kept for all requests of
 * a Browser, so the server session carries across calls.
 */
using System.Net;
using System.Text.RegularExpressions;

// Opens the running page and posts its form back as a browser does: every named input, the checked radio,
// the __EVENTTARGET/__EVENTARGUMENT of a clicked link, the name of a clicked button.
class Browser
{
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        // The page address comes from PAGE_URL, and otherwise from a local default.
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("PAGE_URL") ?? "http://127.0.0.1:8080/"),
        Timeout = TimeSpan.FromMinutes(2),
    };
    string url = "";
    public string Html = "";
    public Dictionary<string, string> Fields = new();

    public Browser Open(string query)
    {
        url = "frmEditChallamDetails.aspx" + query;
        Load(http.GetAsync(url).Result);
        return this;
    }

    public Browser Press(string button) => Post("", "", button);

    public Browser Click(string link, int nth = 0)
    {
        // Matches the exact markup of a WebForms postback link, with quotes encoded as &#39;. The
        // target and argument can't contain '&'.
        var href = Regex.Matches(Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;\\)\">" + link + "</a>")[nth];
        return Post(href.Groups[1].Value, href.Groups[2].Value);
    }

    Browser Post(string target, string argument, string? button = null)
    {
        var form = new Dictionary<string, string>(Fields) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = argument };
        // A clicked button is posted with its name as both key and value.
        if (button != null) form[button] = button;
        Load(http.PostAsync(url, new FormUrlEncodedContent(form)).Result);
        return this;
    }

    /// <summary>
    /// Single throws unless exactly one field name ends with nameEnd. Controls inside the grid
    /// carry a container prefix, so a test can't know their full name.
    /// </summary>
    public string Field(string nameEnd) => Fields.Keys.Single(k => k.EndsWith(nameEnd));

    void Load(HttpResponseMessage response)
    {
        Html = response.Content.ReadAsStringAsync().Result;
        // A failing status fails the test, with the page body as its message.
        Assert.True(response.IsSuccessStatusCode, Html);
        Fields.Clear();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            var a = Regex.Matches(input.Value, "(\\w+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Submit buttons are skipped, and a radio is kept only if it is checked, so Fields
            // holds what a browser posts when nothing is clicked. Only attributes in double quotes
            // are read.
            if (a.ContainsKey("name") && a["type"] != "submit" && (a["type"] != "radio" || a.ContainsKey("checked")))
                Fields[a["name"]] = a.GetValueOrDefault("value", "");
        }
    }
}
