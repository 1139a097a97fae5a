using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace cyviRix.Tests.InterfaceEngine
{
	/// <summary>
	/// A partner's service played on 127.0.0.1 (the Corepoint mailbox, the fax service, IMO, AdvancedMD): records each
	/// request and answers it with the status and text the test's handler gives.
	/// </summary>
	internal sealed class PartnerServer : IDisposable
	{
		public sealed class Request
		{
			public string Method;
			public string Path;
			public string Query;
			public string Body;
			public WebHeaderCollection Headers;
		}

		private readonly HttpListener _listener = new HttpListener();
		private readonly Func<Request, Tuple<int, string>> _handler;
		private readonly Thread _thread;

		public readonly List<Request> Requests = new List<Request>();

		public PartnerServer(Func<Request, Tuple<int, string>> handler)
		{
			_handler = handler;
			// Port 0 makes the OS choose a free port; the probe is stopped so HttpListener can
			// bind to that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// HttpListener prefixes must end in "/"; tests append paths to Url.
			Url = "http://127.0.0.1:" + port + "/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			// A background thread, so a thread still waiting in GetContext never keeps the test
			// process alive.
			_thread = new Thread(Serve) { IsBackground = true };
			_thread.Start();
		}

		public string Url { get; private set; }

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					// GetContext throws once Dispose stops the listener; that ends the loop.
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Request request = new Request
				{
					Method = context.Request.HttpMethod,
					Path = context.Request.Url.AbsolutePath,
					Query = context.Request.Url.Query,
					Headers = (WebHeaderCollection)context.Request.Headers,
					Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()
				};
				// The serving thread appends; the lock guards the list while it grows.
				lock (Requests)
				{
					Requests.Add(request);
				}
				// One request is served at a time, in arrival order, on this thread.
				Tuple<int, string> answer = _handler(request);
				byte[] body = Encoding.UTF8.GetBytes(answer.Item2 ?? string.Empty);
				context.Response.StatusCode = answer.Item1;
				// A null text gives an empty body sent as text/plain.
				context.Response.ContentType = answer.Item2 != null && answer.Item2.StartsWith("<") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Stop();
			_listener.Close();
		}
	}
}
