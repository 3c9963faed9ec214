/*
 * Drives the web program over HTTP as a browser would, for tests. One HttpClient with a cookie
 * container keeps the session across requests. Every response goes through Read, which records the
 * page's address and HTML. Post rebuilds the last page's form from that HTML with FormFields,
 * resolves short ids with FieldName and sends the form to its action. Because Post and FieldName
 * read Html, a Get must come before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Products.DataLayer;

namespace Products.Tests
{
    /// <summary>
    /// A browser's session with the running program: cookies, the last page and its form fields.
    /// </summary>
    public class WebSession
    {
        public const string BaseUrl = "http://127.0.0.1:8080/WebPages/";
        public const string UserName = "admin";
        public const string Password = "admin";

        private HttpClient _client;

        public HttpClient Client { get { return _client; } }
        public string Html { get; private set; }
        public Uri Url { get; private set; }

        public WebSession()
        {
            // The cookie container carries the sign-in cookie from SignedIn into every later
            // request.
            _client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            _client.Timeout = TimeSpan.FromMinutes(5);
        }

        public static WebSession SignedIn()
        {
            WebSession session = new WebSession();
            // Loading the login page first gives Post the form fields and action it must send
            // back.
            session.Get("LoginPage.aspx");
            session.Post("btnLogin", new Dictionary<string, string> { { "txtUserName", UserName }, { "txtPassword", Password } });
            return session;
        }

        public static DatabaseAccessClass Db()
        {
            return new DatabaseAccessClass(true);
        }

        public string Get(string page)
        {
            // The page is resolved against BaseUrl, so "LoginPage.aspx" becomes BaseUrl +
            // "LoginPage.aspx"; .Result blocks until the response arrives.
            return Read(_client.GetAsync(new Uri(new Uri(BaseUrl), page)).Result);
        }

        /// <summary>
        /// Posts the current page's form back as a browser does: its fields with their values, the changes given,
        /// and the button pressed (a control whose name ends with the id given) or __EVENTTARGET for a postback script.
        /// </summary>
        public string Post(string control, Dictionary<string, string> changes = null, string eventArgument = "")
        {
            Dictionary<string, string> fields = FormFields();
            if (changes != null)
                foreach (KeyValuePair<string, string> change in changes)
                    fields[FieldName(change.Key)] = change.Value;
            string name = FieldName(control);
            // A submit input with this name counts as the pressed button and is sent with "x"; any
            // other control is posted as a script target.
            if (Regex.IsMatch(Html, "<input[^>]*type=\"submit\"[^>]*name=\"" + Regex.Escape(name) + "\""))
                fields[name] = "x";
            else
            {
                fields["__EVENTTARGET"] = name;
                fields["__EVENTARGUMENT"] = eventArgument;
            }
            Match action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"");
            // The decoded action is resolved against the current page, so a relative action lands
            // beside it; with no form match the group is empty and the post goes to the page's own
            // address.
            Uri target = new Uri(Url, WebUtility.HtmlDecode(action.Groups[1].Value));
            string body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            return Read(_client.PostAsync(target, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result);
        }

        /// <summary>
        /// The full name of the form field or postback target whose name is the id given or ends with "$" + id.
        /// </summary>
        public string FieldName(string id)
        {
            // Names starting with "__", such as __EVENTTARGET, are used unchanged.
            if (id.StartsWith("__"))
                return id;
            // Matches name="..." or an HTML-encoded __doPostBack call; group 1 is the prefix
            // through the last "$", so id btnSave with name="ctl00$Main$btnSave" gives the full
            // name, and no match returns id unchanged.
            Match m = Regex.Match(Html, "(?:name=\"|__doPostBack\\(&#39;)([^\"&]*\\$)?" + Regex.Escape(id) + "(?:\"|&#39;)");
            return m.Success ? m.Groups[1].Value + id : id;
        }

        public Dictionary<string, string> FormFields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                // An input without a type counts as text.
                string type = Attribute(m.Value, "type") ?? "text";
                string name = Attribute(m.Value, "name");
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file")
                    continue;
                // Unchecked boxes and radios are left out; "checked" is looked for anywhere in the
                // tag.
                if ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked"))
                    continue;
                // A later input with the same name replaces an earlier one, and a checked box
                // without a value sends "on".
                fields[name] = Attribute(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The selected option wins only when its selected attribute comes before value;
                // otherwise the first valued option is sent, and a select with none is skipped.
                Match selected = Regex.Match(m.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"");
                Match first = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (selected.Success || first.Success)
                    fields[WebUtility.HtmlDecode(m.Groups[1].Value)] = WebUtility.HtmlDecode((selected.Success ? selected : first).Groups[1].Value);
            }
            foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[WebUtility.HtmlDecode(m.Groups[1].Value)] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
            return fields;
        }

        private static string Attribute(string tag, string name)
        {
            // Only double-quoted attributes preceded by whitespace are found.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private string Read(HttpResponseMessage response)
        {
            // The request message's address, not the one asked for, becomes the base for the next
            // form action.
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }
    }
}
