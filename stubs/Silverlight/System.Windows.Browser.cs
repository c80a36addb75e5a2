// Stand-in for the Silverlight 1.1 plug-in runtime (System.Windows.Browser and .Net): a timer of
// the page and the web service client, which calls the service object registered for its Url.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;

namespace System.Windows.Browser
{
    /// <summary>
    /// Ticks every Interval milliseconds of the plug-in clock while started.
    /// </summary>
    public class HtmlTimer
    {
        private int _run;

        public int Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Schedule(++_run);
        }

        public void Stop()
        {
            _run++;
        }

        private void Schedule(int run)
        {
            PluginClock.Post(Interval, delegate
            {
                if (run != _run)
                    return;
                if (Tick != null)
                    Tick(this, EventArgs.Empty);
                if (run == _run)
                    Schedule(run);
            });
        }
    }
}

namespace System.Windows.Browser.Net
{
    public class SoapHttpClientProtocol
    {
        private static readonly Dictionary<string, object> _services = new Dictionary<string, object>();
        [ThreadStatic]
        private static object _caller_session;
        // A proxy made in a window acts for that window's browser session, as its cookie would.
        private readonly object _session = PluginWindow.Current == null ? new object() : PluginWindow.Current.Session;

        public string Url { get; set; }

        /// <summary>
        /// The browser session of the call the service is answering.
        /// </summary>
        public static object CallerSession
        {
            get { return _caller_session; }
        }

        public static void RegisterService(string url, object service)
        {
            _services[url] = service;
        }

        /// <summary>
        /// Binds each parameter to the operation's parameter of that name; every failure reaches
        /// the caller as a WebException.
        /// </summary>
        protected object[] Invoke(string method_name, ServiceParameter[] parameters, Type return_type)
        {
            object service;
            if (Url == null || !_services.TryGetValue(Url, out service))
                throw new WebException("No service answers at " + Url + ".");
            MethodInfo method = service.GetType().GetMethod(method_name);
            if (method == null)
                throw new WebException("The service at " + Url + " has no operation " + method_name + ".");
            object[] arguments = method.GetParameters()
                .Select(p => parameters.Where(s => s.Name == p.Name).Select(s => s.Value).FirstOrDefault())
                .ToArray();
            object previous = _caller_session;
            _caller_session = _session;
            try
            {
                // The service's own objects come back by reference, so changes the caller makes to
                // them reach the service's lists, unlike a real SOAP call, which deserializes
                // copies; return_type is ignored.
                return new object[] { method.Invoke(service, arguments) };
            }
            catch (TargetInvocationException e)
            {
                throw new WebException(e.InnerException.Message, e.InnerException);
            }
            finally
            {
                _caller_session = previous;
            }
        }

        protected IAsyncResult BeginInvoke(string method_name, ServiceParameter[] parameters, Type return_type, AsyncCallback callback, object async_state)
        {
            AsyncResult result = new AsyncResult(async_state);
            // The call runs only when PluginClock is next advanced, on the same thread, not on a
            // network thread as a real asynchronous call would.
            PluginClock.Post(0, delegate
            {
                try
                {
                    result.Results = Invoke(method_name, parameters, return_type);
                }
                catch (WebException e)
                {
                    result.Error = e;
                }
                result.IsCompleted = true;
                if (callback != null)
                    callback(result);
            });
            return result;
        }

        protected object[] EndInvoke(IAsyncResult async_result)
        {
            AsyncResult result = (AsyncResult)async_result;
            if (result.Error != null)
                throw result.Error;
            return result.Results;
        }

        public class ServiceParameter
        {
            public ServiceParameter(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }
            public object Value { get; private set; }
        }

        private class AsyncResult : IAsyncResult
        {
            internal object[] Results;
            internal WebException Error;

            internal AsyncResult(object async_state)
            {
                AsyncState = async_state;
            }

            public object AsyncState { get; private set; }
            public bool IsCompleted { get; internal set; }
            public bool CompletedSynchronously { get { return false; } }
            /// <summary>
            /// A fixed null here, where an IAsyncResult normally gives a handle that can be waited
            /// on.
            /// </summary>
            public WaitHandle AsyncWaitHandle { get { return null; } }
        }
    }
}
