using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The console form of the dialogs of the entry tools (reports, imports, 1Password, terminal conversions).
	/// </summary>
	public partial class DialogService
	{
		/// <summary>
		/// Lets the user pick one of the enabled reports; null when none is chosen.
		/// </summary>
		public IReportProvider SelectReportProvider()
		{
			IReportProvider[] providers = ProviderRegistry.EnabledProviders;
			int? choice = ConsoleInteraction.Choose("Report:", providers.Select(p => p.Name).ToArray());
			return choice.HasValue ? providers[choice.Value] : null;
		}

		/// <summary>
		/// A message with up to three buttons; the end of the input gives the first button.
		/// </summary>
		public DialogResult ShowCustomDialog(ImageResource image, string message, string button1, string button2, string button3, string details)
		{
			string[] buttons = new[] { button1, button2, button3 }.Where(b => !string.IsNullOrEmpty(b)).ToArray();
			int? choice = ConsoleInteraction.Choose(message, buttons);
			return DialogResult.Button1 + (choice ?? 0);
		}

		public PassphraseResult PromptForPassphrase(string path)
		{
			string passphrase = ConsoleInteraction.ReadValue("Passphrase of " + path, null);
			return new PassphraseResult { Canceled = string.IsNullOrEmpty(passphrase), Passphrase = passphrase };
		}

		/// <summary>
		/// Lists the items of the entry's 1Password data folder and lets the user pick one; the end of the input picks
		/// the item named as the entry's 1Password item.
		/// </summary>
		public ItemResult SelectOnePasswordItem(CredentialsConnection connection)
		{
			OnePasswordManagement.Keychain keychain = OnePasswordKeychainCache.OpenKeychain(connection);
			OnePasswordManagement.KeychainItem[] items = keychain == null ? new OnePasswordManagement.KeychainItem[0] : keychain.Items;
			int? choice = ConsoleInteraction.Choose("1Password item:", items.Select(i => i.Title).ToArray());
			OnePasswordManagement.KeychainItem item = choice.HasValue ? items[choice.Value] : items.FirstOrDefault(i => i.Title == connection.OnePasswordName);
			return new ItemResult { Canceled = item == null, UuId = item == null ? null : item.Uuid };
		}

		public TerminalPromptResult PromptTerminalConversion()
		{
			BatchActionDaldevelTerminalConnectionType target;
			bool chosen = ChooseTarget(BatchActionDaldevelTerminalConnectionType.Terminal_SSH2, out target);
			return new TerminalPromptResult { Canceled = !chosen, TargetType = target };
		}

		public PuttyRebexPromptResult PromptPuttyRebexConversion()
		{
			BatchActionPuttyRebexConnectionType target;
			bool chosen = ChooseTarget(BatchActionPuttyRebexConnectionType.Putty_SSH_Default, out target);
			return new PuttyRebexPromptResult { Canceled = !chosen, TargetType = target };
		}

		/// <summary>
		/// Redraws the main window after a batch of changes.
		/// </summary>
		public void Flush(bool force)
		{
			MainForm.Refresh(force);
		}

		/// <summary>
		/// Asks for one of the values of the enumeration; the end of the input or an empty answer gives the default one.
		/// </summary>
		private static bool ChooseTarget<T>(T defaultValue, out T target) where T : struct
		{
			string answer = ConsoleInteraction.ReadValue("Convert to (" + string.Join(", ", Enum.GetNames(typeof(T))) + ")", defaultValue.ToString());
			return Enum.TryParse(answer ?? defaultValue.ToString(), true, out target);
		}
	}
}
