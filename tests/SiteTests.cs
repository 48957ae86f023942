/*
 * End-to-end tests start the example site as a separate bash process and drive Form.aspx over HTTP
 * in its New, Edit and Display modes. SiteFixture is shared by every test in the class: it picks a
 * free loopback port, finds example/start by walking up from the test binary's directory, polls
 * until the Display form answers, and stops the process on disposal. Save posts the form as a
 * browser would, carrying the hidden ASP.NET fields back. Since the stored value outlives a single
 * test, each test that reads it first saves a known movie.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace RaldeNo.SharePoint.Tests
{
    /// <summary>
    /// Runs example/start on a free port for the site tests, and stops it afterwards.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        private readonly Process _start;

        public string BaseUrl { get; private set; }

        public SiteFixture()
        {
            // Port 0 lets the operating system choose a free port; the listener is stopped again
            // so that the site can bind to it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "example", "start")))
            {
                // BaseDirectory ends with a slash, and without TrimEnd GetDirectoryName would only
                // drop that slash and return the same directory.
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            // Running with UseShellExecute off and the found root as working directory lets the
            // relative path example/start resolve.
            _start = Process.Start(new ProcessStartInfo("bash", "example/start " + port) { WorkingDirectory = root, UseShellExecute = false });
            BaseUrl = "http://127.0.0.1:" + port + "/Form.aspx?mode=";
            // Retries once a second. When the attempt count reaches 180 or the process has exited,
            // the filter is false and the WebException escapes, so fixture setup fails.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    new WebClient().DownloadString(BaseUrl + "Display");
                    return;
                }
                catch (WebException) when (attempt < 180 && !_start.HasExited)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        public void Dispose()
        {
            // Sends TERM so the script can stop what it started, then waits up to 30 seconds for
            // it to exit.
            Process.Start("kill", "-TERM " + _start.Id).WaitForExit();
            _start.WaitForExit(30000);
        }
    }

    public class SiteTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// Reads the same resource strings the field shows, so the message checks follow the
        /// resources rather than copied text.
        /// </summary>
        private static readonly ResourceManager Messages = new ResourceManager("RaldeNo.SharePoint.Resources.Resources", typeof(SPFieldFlashMovie).Assembly);
        private readonly SiteFixture _site;

        public SiteTests(SiteFixture site)
        {
            _site = site;
        }

        private string Get(string mode)
        {
            return new WebClient().DownloadString(_site.BaseUrl + mode);
        }

        /// <summary>
        /// Opens the form, fills the three text boxes and saves; gives the page the browser ends on.
        /// </summary>
        private string Save(string mode, string url, string width, string height)
        {
            string form = Get(mode);
            // Field is the control's ID and ctl00 its template container; the SaveButton entry
            // marks the post as a save.
            NameValueCollection values = new NameValueCollection
            {
                { "Field$ctl00$UrlTextBox", url },
                { "Field$ctl00$WidthTextBox", width },
                { "Field$ctl00$HeightTextBox", height },
                { "SaveButton", "Save" }
            };
            // Copies back hidden fields whose names begin with "__", such as the view state, so
            // the page accepts the postback; the pattern relies on the name, id, value attribute
            // order.
            foreach (Match hidden in Regex.Matches(form, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
            {
                values.Add(hidden.Groups[1].Value, hidden.Groups[2].Value);
            }
            return Encoding.UTF8.GetString(new WebClient().UploadValues(_site.BaseUrl + mode, values));
        }

        [Fact]
        public void NewFormPresetsSizesFromTheFieldTypeDefaults()
        {
            string form = Get("New");
            // On a new form the test expects a width of 400 and a height of 300 before anything is
            // typed.
            Assert.Contains("value=\"400\" name=\"Field$ctl00$WidthTextBox\"", form);
            Assert.Contains("value=\"300\" name=\"Field$ctl00$HeightTextBox\"", form);
        }

        [Fact]
        public void SavedMovieIsEmbeddedOnTheDisplayForm()
        {
            // The quotes in the URL check escaping: the test expects them as \" inside the
            // JavaScript string literal, with "9.0.0" as the required Flash version.
            string display = Save("New", "/movies/intro.swf?title=\"x\"", "640", "480");
            Assert.Contains("<div id=\"FieldSection\">", display);
            Assert.Contains("swfobject.embedSWF(\"/movies/intro.swf?title=\\\"x\\\"\", \"FieldSection\", \"640\", \"480\", \"9.0.0\"", display);
        }

        [Fact]
        public void DisplayFormLoadsSwfObjectFromTheWebResource()
        {
            Save("New", "/movies/intro.swf", "640", "480");
            // The script src in the page is HTML-encoded, so it is decoded before requesting;
            // replacing the form path in BaseUrl gives the site root plus the handler path.
            string script = Regex.Match(Get("Display"), "<script src=\"(/WebResource.axd[^\"]*)\"").Groups[1].Value;
            WebClient client = new WebClient();
            string code = client.DownloadString(_site.BaseUrl.Replace("/Form.aspx?mode=", HttpUtility.HtmlDecode(script)));
            // The content type matches the text/javascript given when the script is registered as
            // a web resource.
            Assert.StartsWith("text/javascript", client.ResponseHeaders["Content-Type"]);
            Assert.Contains("embedSWF", code);
        }

        [Fact]
        public void EditFormShowsTheStoredValuesAndSavesChangedOnes()
        {
            Save("New", "/movies/intro.swf", "640", "480");
            string form = Get("Edit");
            Assert.Contains("value=\"/movies/intro.swf\" name=\"Field$ctl00$UrlTextBox\"", form);
            Assert.Contains("value=\"640\" name=\"Field$ctl00$WidthTextBox\"", form);
            Assert.Contains("value=\"480\" name=\"Field$ctl00$HeightTextBox\"", form);

            // A URL with no file extension is expected to be accepted and embedded with the new
            // sizes.
            string display = Save("Edit", "/movies/clip", "320", "240");
            Assert.Contains("swfobject.embedSWF(\"/movies/clip\", \"FieldSection\", \"320\", \"240\"", display);
        }

        /// <summary>
        /// Covers a refused file type, an empty width and a non-numeric width; each message is
        /// looked up by resource key and HTML-encoded, as Render writes it.
        /// </summary>
        [Theory]
        [InlineData("/movies/clip.flv", "320", "MsgMovieFileNotSupported")]
        [InlineData("/movies/clip.swf", "", "MsgFieldMandatory")]
        [InlineData("/movies/clip.swf", "wide", "MsgFieldNumeric")]
        public void RefusedInputShowsItsMessageAndStoresNothing(string url, string width, string message)
        {
            Save("New", "/movies/intro.swf", "640", "480");
            Assert.Contains(HttpUtility.HtmlEncode(Messages.GetString(message)), Save("Edit", url, width, "240"));
            // After the refused save, the display is expected to still embed the movie saved at
            // the start.
            Assert.Contains("swfobject.embedSWF(\"/movies/intro.swf\", \"FieldSection\", \"640\", \"480\"", Get("Display"));
        }

        [Fact]
        public void EmptyUrlSavesAndDisplaysNoMovie()
        {
            Save("New", "/movies/intro.swf", "640", "480");
            string display = Save("Edit", "", "640", "480");
            Assert.DoesNotContain("embedSWF(", display);
            // An empty URL is expected to be stored, and the edit form then renders the URL box
            // with no value attribute.
            Assert.Contains("<input type=\"text\" name=\"Field$ctl00$UrlTextBox\"", Get("Edit"));
        }
    }
}
