// Stand-in for the GeckoFX browser (a renderer that needs native Windows Firefox binaries and that no
// registry here serves). It has only the members Starter calls. It runs no script: it reads a page, takes
// its title and the text of each element that has an id, and reads the page again once a second, so that a
// title written into the page reaches the shell as the page's script would have set it. A JavaScript: URL
// is written to standard output as one line "javascript: <code>".
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Gecko.Events;

namespace Gecko
{
    public static class Xpcom
    {
        /// <summary>
        /// There is no engine to load.
        /// </summary>
        public static void Initialize(string binDirectory)
        {
        }
    }

    public class GeckoHtmlElement
    {
        public string TextContent { get; set; }
    }

    public class GeckoDocument
    {
        private readonly Dictionary<string, GeckoHtmlElement> elements = new Dictionary<string, GeckoHtmlElement>();

        public GeckoDocument(string html)
        {
            Match m = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Title = Regex.Replace(WebUtility.HtmlDecode(m.Groups[1].Value), @"\s+", " ").Trim();
            foreach (Match e in Regex.Matches(html, @"<(\w+)[^>]*?\sid\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</\1>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                elements[e.Groups[2].Value] = new GeckoHtmlElement { TextContent = WebUtility.HtmlDecode(Regex.Replace(e.Groups[3].Value, "<[^>]*>", "")) };
            }
        }

        public string Title { get; private set; }

        public GeckoHtmlElement GetElementById(string id)
        {
            GeckoHtmlElement element;
            return elements.TryGetValue(id, out element) ? element : null;
        }
    }

    public class GeckoWebBrowser : Control
    {
        private readonly System.Windows.Forms.Timer reload = new System.Windows.Forms.Timer();
        private string url;

        public GeckoWebBrowser()
        {
            Document = new GeckoDocument("");
            reload.Interval = 1000;
            reload.Tick += delegate { Reload(); };
        }

        public event EventHandler<GeckoDocumentCompletedEventArgs> DocumentCompleted;
        public event EventHandler DocumentTitleChanged;

        public GeckoDocument Document { get; private set; }

        public string DocumentTitle
        {
            get { return Document.Title; }
        }

        /// <summary>
        /// Reads the page; one that can't be read throws. Its events follow on the UI thread once this has returned.
        /// </summary>
        public void Navigate(string url)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine("javascript: " + url.Substring("javascript:".Length));
                return;
            }
            GeckoDocument document = new GeckoDocument(Read(url));
            this.url = url;
            SynchronizationContext.Current.Post(delegate
            {
                Show(document);
                if (DocumentCompleted != null) DocumentCompleted(this, new GeckoDocumentCompletedEventArgs());
            }, null);
            reload.Start();
        }

        private static string Read(string url)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        private void Show(GeckoDocument document)
        {
            string title = DocumentTitle;
            Document = document;
            if (DocumentTitle != title && DocumentTitleChanged != null) DocumentTitleChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The page's script may change its title: a changed title updates the document.
        /// </summary>
        private void Reload()
        {
            try
            {
                GeckoDocument document = new GeckoDocument(Read(url));
                if (document.Title != DocumentTitle) Show(document);
            }
            catch (WebException)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) reload.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace Gecko.Events
{
    public class GeckoDocumentCompletedEventArgs : EventArgs
    {
    }
}
