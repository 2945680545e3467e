/*
 * Stand-in browser engine for the WebBrowser control under Mono, which has no engine here: with
 * MONO_BROWSER_ENGINE=webkit, Mono's WebBrowser creates Mono.WebKit.WebBrowser from the assembly
 * mono-webkit. This one draws nothing; it fetches each page it is sent to over HTTP (through
 * http_proxy, so the stand-in sync web service answers), raises the load events that become
 * Navigated and DocumentCompleted, and keeps the page text as the document's OuterHTML, which
 * is what WebBrowser.DocumentText and Url read. Every other member does nothing.
 */
using System;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private string url;
        private string html = string.Empty;

        public bool Load(IntPtr handle, int width, int height) { return true; }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { html = Encoding.UTF8.GetString(data); }
        public void Render(string data) { html = data; }
        public void Render(string data, string uri, string contentType) { html = data; }
        public void ExecuteScript(string script) { }
        public bool Initialized { get { return true; } }
        public IWindow Window { get { return null; } }
        public bool Offline { get; set; }
        public INavigation Navigation { get { return this; } }

        // The document answers Url and DocumentElement, the element OuterHTML; the rest default.
        public IDocument Document
        {
            get { return (IDocument)new Members(typeof(IDocument), (name, args) => name == "get_Url" ? url : name == "get_DocumentElement" ? Element : null).GetTransparentProxy(); }
        }

        private object Element
        {
            get
            {
                return new Members(typeof(IElement), (name, args) =>
                {
                    if (name == "set_OuterHTML") html = (string)args[0];
                    return name == "get_OuterHTML" ? html : null;
                }).GetTransparentProxy();
            }
        }

        public void Go(string uri)
        {
            url = uri;
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(uri, string.Empty));
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    html = client.DownloadString(uri);
            }
            catch (WebException ex)
            {
                html = "<html><body>" + ex.Message + "</body></html>";
            }
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(uri));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(uri));
        }

        public void Go(string uri, LoadFlags flags) { Go(uri); }
        public void Reload() { if (url != null) Go(url); }
        public void Reload(ReloadOption option) { Reload(); }
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public bool Back() { return false; }
        public bool Forward() { return false; }
        public void Home() { }
        public void Stop() { }
        public void Go(int offset) { }
        public void Go(int offset, bool relative) { }
        public int HistoryCount { get { return 0; } }

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        // An interface whose members are answered by one function of the member name and arguments.
        private class Members : RealProxy
        {
            private readonly Func<string, object[], object> answer;

            public Members(Type type, Func<string, object[], object> answer) : base(type) { this.answer = answer; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = answer(call.MethodName, call.InArgs);
                Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                if (result == null && type.IsValueType && type != typeof(void))
                    result = Activator.CreateInstance(type);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
