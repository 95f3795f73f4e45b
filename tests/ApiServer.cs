using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace App.Connections.Tests
{
	/// <summary>
	/// A web API on 127.0.0.1 for the server clients: it notes each operation called (the last part of the path) and what it sent,
	/// and answers with the next of the answers given for it (the last one repeats), by default a successful envelope.
	/// An answer that is a number is an HTTP status without content.
	/// </summary>
	internal sealed class ApiServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, Queue<string>> answers = new Dictionary<string, Queue<string>>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> calls = new List<string>();
		private readonly List<string> bodies = new List<string>();

		public ApiServer()
		{
			Url = "http://127.0.0.1:" + FreePort() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string Url { get; private set; }

		public string[] Calls
		{
			get
			{
				lock (calls)
				{
					return calls.ToArray();
				}
			}
		}

		/// <summary>
		/// What each call sent, in the order of <see cref="Calls"/>.
		/// </summary>
		public string[] Bodies
		{
			get
			{
				lock (calls)
				{
					return bodies.ToArray();
				}
			}
		}

		/// <summary>
		/// A port of this machine that nothing listens on.
		/// </summary>
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public ApiServer Answer(string operation, params string[] contents)
		{
			lock (answers)
			{
				answers[operation] = new Queue<string>(contents);
			}

			return this;
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				string operation = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
				lock (calls)
				{
					calls.Add(operation);
					bodies.Add(new StreamReader(context.Request.InputStream).ReadToEnd());
				}

				string content = "{\"Result\":1}";
				lock (answers)
				{
					Queue<string> queue;
					if (answers.TryGetValue(operation, out queue) && queue.Count > 0)
					{
						content = queue.Count > 1 ? queue.Dequeue() : queue.Peek();
					}
				}

				int status;
				if (int.TryParse(content, out status))
				{
					context.Response.StatusCode = status;
					content = string.Empty;
				}

				byte[] body = Encoding.UTF8.GetBytes(content);
				context.Response.ContentType = content.StartsWith("<") ? "text/xml" : "application/json";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}
	}
}
