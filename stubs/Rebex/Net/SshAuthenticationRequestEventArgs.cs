// Replacement for Rebex's keyboard-interactive authentication request (Rebex is a paid library that can't be had):
// the server's prompts, handed on from SSH.NET; a response set here is sent to the server.
using System;
using System.Collections.Generic;
using Renci.SshNet.Common;

namespace Rebex.Net
{
	public class SshAuthenticationRequestEventArgs : EventArgs
	{
		internal SshAuthenticationRequestEventArgs(AuthenticationPromptEventArgs e)
		{
			List<SshAuthenticationRequestItem> prompts = new List<SshAuthenticationRequestItem>();
			foreach (AuthenticationPrompt prompt in e.Prompts)
			{
				prompts.Add(new SshAuthenticationRequestItem(prompt));
			}
			Prompts = prompts;
		}

		public IList<SshAuthenticationRequestItem> Prompts { get; private set; }
	}

	public class SshAuthenticationRequestItem
	{
		private readonly AuthenticationPrompt prompt;

		internal SshAuthenticationRequestItem(AuthenticationPrompt prompt)
		{
			this.prompt = prompt;
		}

		public string Prompt
		{
			get { return prompt.Request; }
		}

		public bool Echo
		{
			get { return prompt.IsEchoed; }
		}

		public string Response
		{
			get { return prompt.Response; }
			set { prompt.Response = value; }
		}
	}
}
