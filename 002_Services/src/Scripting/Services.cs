/*
 * Replaces placeholder tokens in text, and in whole serialized entries, with values taken from an
 * entry, its ancestor folder, linked entries, the signed-in data source user, the display, the
 * clock, the clipboard and the environment. The static constructor fills a registry of
 * VariableDefinition objects, each pairing a name with a resolver. The expansion methods walk that
 * registry in order and hand each name to ReplaceWith. ReplaceWith calls the resolver only when
 * the key occurs in the text, and it expands again any value that still holds the variable marker,
 * with a level counter capping the depth. Two flags, before-credentials and before-connection,
 * change which values are given and withhold the password-type ones. ExpandConnection sets a
 * per-thread flag while it works so that inserted values are XML-encoded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// The two registry lists are static readonly fields with initializers. C# runs those
	/// initializers before the static constructor body, so the lists already exist when the
	/// constructor starts registering definitions.
	/// </summary>
	internal static class VariableExpander
	{
		/// <summary>
		/// Value source for the simple ReplaceWith overload. It is invoked only after the key has
		/// been found in the text, so password lookups and other costly reads run only when their
		/// token is present.
		/// </summary>
		public delegate string VariableValueProvider();

		public static string CurrentVariable;

		/// <summary>
		/// Registers the variables the resolvers below give (the global ones need no entry) and the samples.
		/// </summary>
		static VariableExpander()
		{
			VariableMode[] all = new VariableMode[0];
			// AddGlobal registers these without a prefix and marked default-only.
			// ResolveAllVariables passes a null connection to every definition whose SupportGlobal
			// is set, and none of the resolvers in this group reads its connection argument.
			AddGlobal("APPLICATION_PATH", "Folder of the application", ResolveApplicationPath);
			AddGlobal("SCREEN_WIDTH", "Width of the screen", ResolveScreenWidth);
			AddGlobal("SCREEN_HEIGHT", "Height of the screen", ResolveScreenHeight);
			AddGlobal("WORKING_AREA_WIDTH", "Width of the working area of the screen", ResolveWorkingAreaWidth);
			AddGlobal("WORKING_AREA_HEIGHT", "Height of the working area of the screen", ResolveWorkingAreaHeight);
			AddGlobal("APPLICATION", "Name of the application", ResolveApplicationName);
			AddGlobal("APPLICATION_VERSION", "Version of the application", ResolveApplicationVersion);
			AddGlobal("DATA_SOURCE", "Name of the data source of the session", ResolveSessionDataSourceName);
			AddGlobal("DATE", "Current date", ResolveDate);
			AddGlobal("DATE_ENCODED", "Current date without separators", ResolveDateEncoded);
			AddGlobal("TIME", "Current time", ResolveTime);
			AddGlobal("TIME_ENCODED", "Current time without separators", ResolveTimeEncoded);
			AddGlobal("TIME_WITH_SECONDS", "Current time with the seconds", ResolveTimeWithSeconds);
			AddGlobal("TIME_SECONDS_ENCODED", "Current time with the seconds, without separators", ResolveTimeWithSecondsEncoded);
			AddGlobal("COMPUTER_NAME", "Name of this computer", ResolveMachineName);
			AddGlobal("DATASOURCE_USERNAME", "User name of the data source", ResolveDataSourceUserName);
			AddGlobal("DATASOURCE_NAME", "Name of the data source", ResolveDataSourceName);
			AddGlobal("DATASOURCE_DOMAIN", "Domain of the data source user", ResolveDataSourceDomain);
			AddGlobal("DATASOURCE_PASSWORD", "Password of the data source user", ResolveDataSourcePassword);
			AddGlobal("USER_EMAIL", "Email of the data source user", ResolveDataSourceUserEmail);
			AddGlobal("FIRSTNAME", "First name of the data source user", ResolveDataSourceUserFirstName);
			AddGlobal("LASTNAME", "Last name of the data source user", ResolveDataSourceUserLastName);
			AddGlobal("PHONE", "Phone of the data source user", ResolveDataSourceUserPhone);
			AddGlobal("CLIPBOARD", "Text of the clipboard", ResolveClipboard);
			AddGlobal("LAST_ERROR", "Last error message", ResolveLastError);
			// Entry variables go through AddVariable, so they are registered with the prefix flag
			// on. Their resolvers read the connection they are given, which ExpandAllVariables
			// supplies as the entry, the parent folder or a linked entry depending on the mode.
			AddVariable("NAME", "Name of the entry", string.Empty, all, ResolveName);
			AddVariable("HOST", "Host of the entry", string.Empty, all, ResolveHost);
			AddVariable("HOST_SHORT", "Host of the entry up to its first dot", string.Empty, all, ResolveHostShort);
			AddVariable("HOST_WITH_PORT", "Host and port of the entry", string.Empty, all, ResolveHostWithPort);
			AddVariable("PORT", "Port of the entry", string.Empty, all, ResolvePort);
			// IP and IPV4 are two names for the same resolver, so both tokens expand to the same
			// address.
			AddVariable("IP", "IP address of the entry", string.Empty, all, ResolveIP);
			AddVariable("IPV4", "IP address of the entry", string.Empty, all, ResolveIP);
			AddVariable("MAC", "MAC address of the entry", string.Empty, all, ResolveMAC);
			AddVariable("MACHINE_NAME", "Machine name of the entry", string.Empty, all, ResolveHostMachineName);
			AddVariable("VIRTUAL_MACHINE_NAME", "Virtual machine name of the entry", string.Empty, all, ResolveVirtualMachineName);
			AddVariable("SERIAL_NUMBER", "Serial number of the entry", string.Empty, all, ResolveSerialNumber);
			AddVariable("SERVICE_TAG", "Service tag of the entry", string.Empty, all, ResolveServiceTag);
			AddVariable("CUSTOM_FIELD1", "First custom field of the entry", string.Empty, all, ResolveCustomField1);
			AddVariable("CUSTOM_FIELD2", "Second custom field of the entry", string.Empty, all, ResolveCustomField2);
			AddVariable("CUSTOM_FIELD3", "Third custom field of the entry", string.Empty, all, ResolveCustomField3);
			AddVariable("CUSTOM_FIELD4", "Fourth custom field of the entry", string.Empty, all, ResolveCustomField4);
			AddVariable("CUSTOM_FIELD5", "Fifth custom field of the entry", string.Empty, all, ResolveCustomField5);
			AddVariable("EMAIL", "Email of the entry", string.Empty, all, ResolveEmail);
			AddVariable("COMPANY", "Company of the entry", string.Empty, all, ResolveCompany);
			AddVariable("LOCATION", "Location of the entry", string.Empty, all, ResolveLocation);
			AddVariable("CONTACT_NAME", "User name of the contact of the entry", string.Empty, all, ResolveContactName);
			AddVariable("CONTACT_DOMAIN", "Domain of the contact of the entry", string.Empty, all, ResolveContactDomain);
			AddVariable("CONTACT_PASSWORD", "Password of the contact of the entry", string.Empty, all, ResolveContactPassword);
			AddVariable("VPN_USERNAME", "VPN user name of the entry", string.Empty, all, ResolveVpnUserName);
			AddVariable("VPN_PASSWORD", "VPN password of the entry", string.Empty, all, ResolveVpnPassword);
			AddVariable("VPN_DOMAIN", "VPN domain of the entry", string.Empty, all, ResolveVpnDomain);
			AddVariable("VPN_NAME", "VPN name of the entry", string.Empty, all, ResolveVpnName);
			AddVariable("MACRO_PASSWORD", "Password of the typing macro of the entry", string.Empty, all, ResolveTypingMacroPassword);
			AddVariable("TOOLS_USERNAME", "User name of the tools of the entry", string.Empty, all, ResolveToolsUserName);
			AddVariable("TOOLS_DOMAIN", "Domain of the tools of the entry", string.Empty, all, ResolveToolsDomain);
			AddVariable("TOOLS_PASSWORD", "Password of the tools of the entry", string.Empty, all, ResolveToolsPassword);
			AddVariable("SERVER_MANAGEMENT_URL", "Server management URL of the entry", string.Empty, all, ResolveServerManagementUrl);
			AddVariable("SERVER_MANAGEMENT_HOST", "Host of the server management URL of the entry", string.Empty, all, ResolveServerManagementHostName);
			// The samples are filled after all definitions. They are used only for listing and for
			// ExportVariables, and play no part in expansion.
			InitializeSamples();
		}

		/// <summary>
		/// Returns a fresh array on each call, so a caller cannot add to or remove from the
		/// internal list.
		/// </summary>
		public static VariableSample[] Samples
		{
			get { return s_samples.ToArray(); }
		}

		/// <summary>
		/// Each token property reads its text from the string table on every get. HostVariable,
		/// AlternateVariable, ProtectedPasswordVariable and UserNameVariable share keys with the
		/// literal reads in the expansion and description methods, so the property form and the
		/// direct read always give the same token.
		/// </summary>
		public static string HostVariable
		{
			get { return StringTable.ReadString(30838); }
		}

		public static string CustomVariable
		{
			get { return StringTable.ReadString(30865); }
		}

		public static string DomainVariable
		{
			get { return StringTable.ReadString(30878); }
		}

		public static string ProtectedPasswordVariable
		{
			get { return StringTable.ReadString(30921); }
		}

		public static string OptionalVariable
		{
			get { return StringTable.ReadString(30956); }
		}

		public static string AlternateVariable
		{
			get { return StringTable.ReadString(31019); }
		}

		public static string UserNameVariable
		{
			get { return StringTable.ReadString(31054); }
		}

		/// <summary>
		/// This is a snapshot copy. GetVariableDescriptions iterates it, so a definition added
		/// during that loop is not seen.
		/// </summary>
		public static VariableDefinition[] VariableDefinitions
		{
			get { return s_variableDefinitions.ToArray(); }
		}

		/// <summary>
		/// When p_bNoDuplicate is set and a definition with exactly the same Name exists (ordinal,
		/// case-sensitive ==), nothing is added and null is returned, so callers must allow for
		/// null. The only-once flag is always passed as false on this path.
		/// </summary>
		public static VariableDefinition AddVariable(string p_strScriptingName, string p_strScriptingReference, string p_strExample, VariableMode[] p_eVariableModes, VariableResolver p_oEvaluator, bool p_bPrefix, bool p_bDefaultOnly, bool p_bNoDuplicate)
		{
			if (p_bNoDuplicate && s_variableDefinitions.Any(x => x.Name == p_strScriptingName)) return null;

			VariableDefinition oDefinition = new VariableDefinition(p_strScriptingName, p_strScriptingReference, p_strExample, p_eVariableModes, p_oEvaluator, p_bPrefix, p_bDefaultOnly, false);

			s_variableDefinitions.Add(oDefinition);
			return oDefinition;
		}

		/// <summary>
		/// This overload registers with the prefix flag on and the default-only flag off, and it
		/// performs no duplicate check. If a name is added twice, the first definition in the list
		/// replaces every occurrence of its key, and the later one finds the key already gone and
		/// is skipped.
		/// </summary>
		public static VariableDefinition AddVariable(string p_strScriptingName, string p_strScriptingReference, string p_strExample, VariableMode[] p_eVariableModes, VariableResolver p_oEvaluator)
		{
			return AddVariable2(p_strScriptingName, p_strScriptingReference, p_strExample, p_eVariableModes, p_oEvaluator, true, false, false);
		}

		/// <summary>
		/// Always appends, so registration order decides which definition wins when two produce the
		/// same key.
		/// </summary>
		public static VariableDefinition AddVariable2(string p_strScriptingName, string p_strScriptingReference, string p_strExample, VariableMode[] p_eVariableModes, VariableResolver p_oEvaluator, bool p_bPrefix, bool p_bDefaultOnly, bool p_bOnlyOnce = false)
		{
			VariableDefinition oDefinition = new VariableDefinition(p_strScriptingName, p_strScriptingReference, p_strExample, p_eVariableModes, p_oEvaluator, p_bPrefix, p_bDefaultOnly, p_bOnlyOnce);

			s_variableDefinitions.Add(oDefinition);
			return oDefinition;
		}

		/// <summary>
		/// Serializes the whole entry and expands the serialized text as one string, so every field
		/// is expanded in one pass. If neither the variable marker nor the environment marker
		/// occurs, the same instance is returned untouched. Otherwise a newly deserialized object
		/// comes back, or null if deserialization fails, so a caller can get null even for a
		/// non-null input.
		/// </summary>
		public static Connection ExpandConnection(bool p_bBeforeCredentials, bool p_bBeforeConnection, Connection p_oConnection, int p_nLevel = 0)
		{
			if (p_oConnection == null) return null;

			string strTypingForumla = Serializer.Serialize(p_oConnection);

			if (!strTypingForumla.Contains(StringTable.ReadString(31075)) && !strTypingForumla.Contains(StringTable.ReadString(31078)))
				return p_oConnection;

			// The snapshot is taken from the entry before any text changes and is applied to the
			// rebuilt object at the end.
			ConnectionHelper.ConnectionSnapshot oSnapshot = new ConnectionHelper.ConnectionSnapshot(p_oConnection);

			// The thread-static flag is saved and restored rather than simply cleared. A nested
			// ExpandConnection therefore leaves the outer call still encoding, and the finally
			// block keeps an exception from leaving encoding switched on for this thread.
			bool bXmlText = s_bXmlText;
			s_bXmlText = true;
			try
			{
				// The level goes up by one here, so nested expansion reaches the cap in
				// ExpandVariables one step sooner than a call made at level 0.
				strTypingForumla = ExpandVariables(strTypingForumla, p_bBeforeCredentials, p_bBeforeConnection, p_oConnection, p_nLevel + 1, true, false);
			}
			finally
			{
				s_bXmlText = bXmlText;
			}

			Connection oTypingConnection = Serializer.Deserialize<Connection>(strTypingForumla, false);

			if (oTypingConnection == null)
			{
				return null;
			}

			// Applied after deserialization, so whatever the snapshot carries from the unexpanded
			// entry overrides what the expanded XML produced.
			oSnapshot.ApplyTo(oTypingConnection);

			return oTypingConnection;
		}

		/// <summary>
		/// Checks only the variable marker. Text that holds only the environment marker returns
		/// false here but true from ContainsAnyVariable.
		/// </summary>
		public static bool ContainsVariable(string p_strText)
		{
			if (string.IsNullOrEmpty(p_strText))
				return false;

			return p_strText.Contains(StringTable.ReadString(31075));
		}

		/// <summary>
		/// Writes a header row, then one row per mode with each display name and description, then
		/// one row per sample, into a file in the user's temp folder. AddHoc and PreConnection are
		/// left out of the per-mode rows.
		/// </summary>
		public static void ExportVariables()
		{
			ReportWriter oWriter = new ReportWriter();
			oWriter.AddRow(new string[] { StringTable.ReadString(31081), StringTable.ReadString(31100), StringTable.ReadString(31109) });

			foreach (VariableMode eMode in Enum.GetValues(typeof(VariableMode)))
			{
				// Dictionary.Add in GetVariableDescriptions throws on a repeated key. Display
				// names must therefore be unique within each listed mode, including the extra
				// password and server entries it merges in.
				if (eMode == VariableMode.AddHoc || eMode == VariableMode.PreConnection)
					continue;

				foreach (KeyValuePair<string, string> items in GetVariableDescriptions(eMode))
				{
					oWriter.AddRow(new string[] { eMode.ToString(), items.Key, items.Value });
				}
			}

			foreach (VariableSample oSample in Samples)
			{
				oWriter.AddRow(new string[] { StringTable.ReadString(31132), oSample.Name, oSample.Example });
			}

			oWriter.Save(Path.Combine(Path.GetTempPath(), StringTable.ReadString(31171)));
		}

		/// <summary>
		/// Environment variables are expanded first and global variables second. A value coming
		/// from an environment variable that holds the variable marker is therefore resolved as
		/// well. No entry is involved, so only data-source, option and global variables can be
		/// replaced.
		/// </summary>
		public static string ExpandPath(string p_strText)
		{
			if (string.IsNullOrEmpty(p_strText))
				return p_strText;

			string strNewValue = Environment.ExpandEnvironmentVariables(p_strText);
			strNewValue = ResolveAllVariables(strNewValue);
			return strNewValue;
		}

		/// <summary>
		/// Passes before-connection as true. That skips the environment expansion at the end of
		/// ExpandVariables, limits ExpandAllVariables to definitions that support ad hoc use, and
		/// withholds the password tokens. ReplaceWith uses it for values nested inside a resolved
		/// value.
		/// </summary>
		public static string ExpandVariablesNoEnvironment(string p_strFormula, bool p_bBeforeCredentials, Connection p_oConnection, int p_nLevel = 0)
		{
			return ExpandVariables(p_strFormula, p_bBeforeCredentials, true, p_oConnection, p_nLevel, true, false);
		}

		/// <summary>
		/// Returns the input untouched when it is null, empty or has no variable marker.
		/// Replacement order is data-source variables, then action-queue option variables, then
		/// global definitions. A custom variable with the same name as a built-in one is replaced
		/// first and so wins.
		/// </summary>
		public static string ResolveAllVariables(string p_strText)
		{
			if (string.IsNullOrEmpty(p_strText) || !p_strText.Contains(StringTable.ReadString(31075)))
				return p_strText;

			string strNewValue = NormalizeVariables(p_strText);

			foreach (DataSourceVariable oDatasourceVariable in AppSettings.Settings.DataSourceVariables)
			{
				if (string.IsNullOrEmpty(oDatasourceVariable.Name) || string.IsNullOrEmpty(oDatasourceVariable.Value))
				{
					continue;
				}

				// The provider is invoked synchronously inside ReplaceWith, so the lambda always
				// reads the variable of the current iteration.
				strNewValue = ReplaceWith(strNewValue, oDatasourceVariable.Name, () => oDatasourceVariable.Value);
			}

			// An option variable is skipped when its SafeValue is empty, but the text inserted is
			// its Value.
			foreach (OptionVariable optionvariable in AppConfig.ActionQueueSettings.VariablesArray)
			{
				if (string.IsNullOrEmpty(optionvariable.Name) || string.IsNullOrEmpty(optionvariable.SafeValue))
				{
					continue;
				}

				strNewValue = ReplaceWith(strNewValue, optionvariable.Name, () => optionvariable.Value);
			}

			foreach (VariableDefinition oDefinition in s_variableDefinitions)
			{
				if (oDefinition.SupportGlobal)
				{
					// Globals are looked up by their Default-mode name and resolved with a null
					// connection, both before-flags false and level 0.
					strNewValue = ReplaceWith(strNewValue, VariableDefinition.BuildName(oDefinition.Name, VariableMode.Default), oDefinition.Action, null, VariableMode.Default, false, false, 0);
				}
			}

			return strNewValue;
		}

		/// <summary>
		/// Before-credentials is true and before-connection is false. Passwords are therefore
		/// included, environment variables are expanded, and group names get the separator
		/// substitution applied in ExpandVariables.
		/// </summary>
		public static string ExpandForConnection(string p_strFormula, Connection p_oConnection)
		{
			return ExpandVariables(p_strFormula, true, false, p_oConnection, 0, true, false);
		}

		/// <summary>
		/// Lists six tokens that ExpandVariables replaces directly rather than through a
		/// definition: quick-connect value, user name, password, entry ID, data source ID and
		/// domain. GetVariableDescriptions adds them only for Default mode.
		/// </summary>
		public static Dictionary<string, string> PasswordVariableDescriptions()
		{
			Dictionary<string, string> dicData = new Dictionary<string, string>();
			dicData.Add(StringTable.ReadString(31198), StringTable.ReadString(31229));
			dicData.Add(StringTable.ReadString(31054), StringTable.ReadString(31334));
			dicData.Add(StringTable.ReadString(31447), StringTable.ReadString(31468));
			dicData.Add(StringTable.ReadString(31668), StringTable.ReadString(31693));
			dicData.Add(StringTable.ReadString(31766), StringTable.ReadString(31799));
			dicData.Add(StringTable.ReadString(31898), StringTable.ReadString(31931));
			return dicData;
		}

		/// <summary>
		/// Returns the part before the first separator read from the string table. Null or empty
		/// gives an empty string. When the value begins with the separator, the first part is
		/// empty, so the whole value is returned unchanged instead of an empty string.
		/// </summary>
		public static string FirstSegment(string p_strValue)
		{
			if (string.IsNullOrEmpty(p_strValue))
				return string.Empty;

			string[] arrParts = p_strValue.Split(new string[] { StringTable.ReadString(99) }, StringSplitOptions.None);

			if (!arrParts.Any())
				return p_strValue;

			string strFirst = arrParts[0];

			if (string.IsNullOrEmpty(strFirst))
				return p_strValue;

			return strFirst;
		}

		/// <summary>
		/// These four keys are the tokens ExpandNameVariables replaces: expanded name, group, host
		/// and top-level group.
		/// </summary>
		public static Dictionary<string, string> DefaultUserDescriptions()
		{
			Dictionary<string, string> dicData = new Dictionary<string, string>();
			dicData.Add(StringTable.ReadString(32042), StringTable.ReadString(32081));
			dicData.Add(StringTable.ReadString(32182), StringTable.ReadString(32223));
			dicData.Add(StringTable.ReadString(32326), StringTable.ReadString(32365));
			dicData.Add(StringTable.ReadString(32466), StringTable.ReadString(32517));
			return dicData;
		}

		/// <summary>
		/// These three keys are the alternate user name, protected password and parent ID tokens,
		/// which the expansion methods fill from the ancestor folder. GetVariableDescriptions adds
		/// them only for Parent mode.
		/// </summary>
		public static Dictionary<string, string> ServerDescriptions()
		{
			Dictionary<string, string> dicData = new Dictionary<string, string>();
			dicData.Add(StringTable.ReadString(31019), StringTable.ReadString(32630));
			dicData.Add(StringTable.ReadString(30921), StringTable.ReadString(32749));
			dicData.Add(StringTable.ReadString(32997), StringTable.ReadString(33036));
			return dicData;
		}

		/// <summary>
		/// Builds display-name-to-description pairs for one mode. A name collision throws
		/// ArgumentException from Dictionary.Add rather than being overwritten.
		/// </summary>
		public static Dictionary<string, string> GetVariableDescriptions(VariableMode p_eModes)
		{
			Dictionary<string, string> dicData = new Dictionary<string, string>();

			foreach (VariableDefinition oDefinition in VariableDefinitions)
			{
				if (oDefinition.SupportsMode(p_eModes))
				{
					dicData.Add(oDefinition.GetDisplayName(p_eModes), oDefinition.Description);
				}
			}

			if (p_eModes == VariableMode.Default)
			{
				foreach (KeyValuePair<string, string> items in PasswordVariableDescriptions())
				{
					dicData.Add(items.Key, items.Value);
				}
			}

			if (p_eModes == VariableMode.Parent)
			{
				foreach (KeyValuePair<string, string> items in ServerDescriptions())
				{
					dicData.Add(items.Key, items.Value);
				}
			}

			return dicData;
		}

		/// <summary>
		/// Null text is treated as empty.
		/// </summary>
		public static bool ContainsCustomVariable(string p_strText)
		{
			return StringUtils.NullToEmpty(p_strText).Contains(CustomVariable);
		}

		/// <summary>
		/// Uses the same two markers as the early exit in ExpandConnection, so it predicts whether
		/// that method will do any work.
		/// </summary>
		public static bool ContainsAnyVariable(string p_strText)
		{
			if (string.IsNullOrEmpty(p_strText))
				return false;

			if (p_strText.Contains(StringTable.ReadString(31075)))
				return true;

			return p_strText.Contains(StringTable.ReadString(31078));
		}

		/// <summary>
		/// Goes through EncodeValue, so the value is XML-encoded while ExpandConnection runs on
		/// this thread. The text must not be null, because ReplaceWith calls Contains on it.
		/// </summary>
		public static string ReplaceCustomVariable(string p_strText, string p_strValue)
		{
			return ReplaceWith(p_strText, CustomVariable, () => p_strValue);
		}

		/// <summary>
		/// Acts only when the text contains the marker read at the next line. In that case it
		/// replaces only Parent-mode definitions and the folder tokens from the ancestor folder.
		/// With no ancestor folder, the text is returned with nothing replaced.
		/// </summary>
		public static string ExpandConnectionVariables(string p_strFormula, Connection p_oConnection, bool p_bBeforeConnection)
		{
			if (p_oConnection == null || string.IsNullOrEmpty(p_strFormula))
				return p_strFormula;

			if (p_strFormula.Contains(StringTable.ReadString(33107)))
			{
				Connection oParent = ConnectionHelper.GetAncestorFolder(p_oConnection);

				p_strFormula = ExpandParentVariables(p_strFormula, p_oConnection, oParent, p_bBeforeConnection, 0);

				// The protected password is given only when the folder allows password variables,
				// the global setting does not disable them, and the call is not made before
				// connection.
				if (oParent != null && oParent.AllowPasswordVariable && !ConnectionHelper.Settings.DisablePasswordVariable && !p_bBeforeConnection)
				{
					p_strFormula = ReplaceWith(p_strFormula, ProtectedPasswordVariable, () => ConnectionHelper.GetPassword(oParent, true));
				}

				if (oParent != null)
				{
					if (p_strFormula.Contains(AlternateVariable))
					{
						// Before connection, the stored HostUserName is used as is. After
						// connection, ConnectionHelper.GetUserName works out the user name.
						if (p_bBeforeConnection)
							p_strFormula = ReplaceWith(p_strFormula, AlternateVariable, () => oParent.HostUserName);
						else
							p_strFormula = ReplaceWith(p_strFormula, AlternateVariable, () => ConnectionHelper.GetUserName(oParent, true));
					}

					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(30838), () => oParent.Host);
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33124), () => oParent.HostDomain);
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(32997), () => oParent.ID.ToString());
				}
			}

			return p_strFormula;
		}

		/// <summary>
		/// A null entry returns the text unchanged, even if it holds global variables. With both
		/// before-flags false, every definition is considered and environment variables are
		/// expanded.
		/// </summary>
		public static string ExpandConnectionText(string p_strFormula, Connection p_oConnection, int p_nLevel = 0, bool p_bIncludePassword = true)
		{
			if (p_oConnection == null)
				return p_strFormula;

			return ExpandVariables(p_strFormula, false, false, p_oConnection, p_nLevel, p_bIncludePassword, false);
		}

		/// <summary>
		/// Core expansion. Registered definitions are replaced first, then the fixed entry and
		/// folder tokens, then environment variables. The level cap limits nesting: each nested
		/// value adds three levels (here +1, ExpandAllVariables +1, ReplaceWith +1). Starting at 0,
		/// a resolved value is expanded at level 3, and a value inside that one reaches 6 and is
		/// returned as it stands.
		/// </summary>
		public static string ExpandVariables(string p_strFormula, bool p_bBeforeCredentials, bool p_bBeforeConnection, Connection p_oConnection, int p_nLevel = 0, bool p_bIncludePassword = true, bool p_bIncludePort = false)
		{
			if (p_nLevel > 5)
				return p_strFormula;

			if (p_oConnection == null || string.IsNullOrEmpty(p_strFormula))
				return p_strFormula;

			// Without the variable marker, all variable work is skipped and only the environment
			// check at the end applies.
			if (p_strFormula.Contains(StringTable.ReadString(31075)))
			{
				// The ancestor folder may be null. Every folder-based step below tests for that
				// before use.
				Connection oParent = ConnectionHelper.GetAncestorFolder(p_oConnection);

				p_strFormula = ExpandAllVariables(p_strFormula, p_bBeforeCredentials, p_bBeforeConnection, p_oConnection, oParent, p_nLevel + 1);

				// Four conditions must all hold for the entry password: the entry allows it, it is
				// not disabled globally, the call is after connection, and the caller asked for
				// passwords.
				if (p_oConnection.AllowPasswordVariable && !ConnectionHelper.Settings.DisablePasswordVariable && !p_bBeforeConnection && p_bIncludePassword)
				{
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(31447), () => ConnectionHelper.GetPassword(p_oConnection, true));
				}

				if (p_bIncludePort)
				{
					// Unlike ResolvePort, which gives an empty string for a port of 0 or less,
					// this writes the raw number, so a port of 0 becomes "0".
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33155), () => p_oConnection.HostPort.ToString());
				}

				if (oParent != null && oParent.AllowPasswordVariable && !ConnectionHelper.Settings.DisablePasswordVariable && !p_bBeforeConnection)
				{
					p_strFormula = ReplaceWith(p_strFormula, ProtectedPasswordVariable, () => ConnectionHelper.GetPassword(oParent, true));
				}

				if (oParent != null)
				{
					if (p_strFormula.Contains(AlternateVariable))
					{
						if (p_bBeforeConnection)
							p_strFormula = ReplaceWith(p_strFormula, AlternateVariable, () => oParent.HostUserName);
						else
							p_strFormula = ReplaceWith(p_strFormula, AlternateVariable, () => ConnectionHelper.GetUserName(oParent, true));
					}

					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(32997), () => oParent.ID.ToString());
				}

				p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(31198), () => p_oConnection.QuickConnectValue);

				if (p_strFormula.Contains(UserNameVariable))
				{
					p_strFormula = ReplaceWith(p_strFormula, UserNameVariable, () => p_oConnection.HostUserName);
				}

				p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(31898), () => p_oConnection.MetaInformation.Domain);
				p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(31668), () => p_oConnection.ID.ToString());
				// NormalizeVariables has already turned the alternative spelling into this key, so
				// both spellings resolve to the current data source ID.
				p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(31766), () => ConnectionHelper.CurrentDataSource.ID.ToString());

				// Before credentials, the group path also has one separator string swapped for
				// another. Split always returns at least one element, so [0] is safe on an empty
				// group. For example, a group "A\B\C" gives "A" as the top-level group.
				if (p_bBeforeCredentials)
				{
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33184), () => StringUtils.NullToEmpty(p_oConnection.Group).Replace(StringTable.ReadString(6228), StringTable.ReadString(30386)));
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33199), () => StringUtils.NullToEmpty(StringUtils.NullToEmpty(p_oConnection.Group).Split(new char[] { '\\' })[0]).Replace(StringTable.ReadString(6228), StringTable.ReadString(30386)));
				}
				else
				{
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33184), () => StringUtils.NullToEmpty(p_oConnection.Group));
					p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33199), () => StringUtils.NullToEmpty(StringUtils.NullToEmpty(p_oConnection.Group).Split(new char[] { '\\' })[0]));
				}

				p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(33224), () => p_oConnection.ID.ToString());
			}

			// Runs even when no variable marker was present. Because it runs after the variable
			// steps, inserted values that hold environment references are expanded too. It is
			// skipped entirely before connection.
			if (p_strFormula.Contains(StringTable.ReadString(31078)) && !p_bBeforeConnection)
				return Environment.ExpandEnvironmentVariables(p_strFormula);

			return p_strFormula;
		}

		/// <summary>
		/// The text must not be null, since Contains is called on it first. A null Group makes the
		/// group token vanish when encoding is off, because string.Replace treats a null
		/// replacement as empty.
		/// </summary>
		public static string ExpandNameVariables(string p_strFormula, Connection p_oConnection)
		{
			if (!p_strFormula.Contains(StringTable.ReadString(33233)))
				return p_strFormula;

			p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(32042), () => p_oConnection.NameExpanded);
			p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(32182), () => p_oConnection.Group);
			p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(32326), () => p_oConnection.Host);
			p_strFormula = ReplaceWith(p_strFormula, StringTable.ReadString(32466), () => StringUtils.NullToEmpty(p_oConnection.Group).Split(new char[] { '\\' })[0]);

			return p_strFormula;
		}

		#region Private Methods

		/// <summary>
		/// Maps a mode to its name prefix. All three Web modes share one prefix, and modes not
		/// listed, Default among them, get an empty prefix.
		/// </summary>
		private static string GetModePrefix(VariableMode p_eMode)
		{
			switch (p_eMode)
			{
				case VariableMode.Parent:
					return StringTable.ReadString(33262);
				case VariableMode.Credential:
					return StringTable.ReadString(33275);
				case VariableMode.Vpn:
					return StringTable.ReadString(33292);
				case VariableMode.Web:
				case VariableMode.WebWithUserName:
				case VariableMode.WebWithPassword:
					return StringTable.ReadString(33301);
				case VariableMode.Gateway:
					return StringTable.ReadString(33318);
				case VariableMode.JumpHost:
					return StringTable.ReadString(33335);
				case VariableMode.Contact:
					return StringTable.ReadString(33350);
				case VariableMode.Inventory:
					return StringTable.ReadString(33355);
				case VariableMode.PreConnection:
					return StringTable.ReadString(33368);
				case VariableMode.Session:
					return StringTable.ReadString(33379);
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// With a prefix, the name goes into the two-argument format; otherwise into the
		/// one-argument format. The name is upper-cased in both cases.
		/// </summary>
		private static string BuildVariableName(string p_strName, VariableMode p_eMode)
		{
			string strPrefix = GetModePrefix(p_eMode);

			if (!string.IsNullOrEmpty(strPrefix))
				return string.Format(StringTable.ReadString(33396), strPrefix, p_strName.ToUpper());

			return string.Format(StringTable.ReadString(33415), p_strName.ToUpper());
		}

		/// <summary>
		/// True only for Web, WebWithPassword and WebWithUserName. Host, short host and IP then
		/// come from the group details instead of the entry's own fields.
		/// </summary>
		private static bool IsWebModes(VariableMode p_eModes)
		{
			bool w;

			if (p_eModes != VariableMode.Web)
			{
				if (p_eModes != VariableMode.WebWithPassword)
					w = p_eModes == VariableMode.WebWithUserName;
				else
					w = true;
			}
			else
				w = true;

			return w;
		}

		/// <summary>
		/// Returns the entry unchanged when a prepared user name is already set. It also returns it
		/// unchanged when a linked credential is named but cannot be found or does not allow
		/// password variables.
		/// </summary>
		private static Connection GetPreparedCredential(Connection p_oConnection)
		{
			if (string.IsNullOrEmpty(p_oConnection.Tools.PreparedUserName))
			{
				if (!string.IsNullOrEmpty(p_oConnection.Tools.CredentialConnectionID))
				{
					Connection oCredential = ConnectionHelper.FindConnectionById(p_oConnection.Tools.CredentialConnectionID);

					if (oCredential == null || !oCredential.AllowPasswordVariable)
					{
						return p_oConnection;
					}
				}
				// For a connection-setup source, the tool settings are reset on a clone and the
				// host domain, password and user name are copied into the prepared fields. The
				// clone is returned, and the caller reads its values from that object instead of
				// its argument.
				if (p_oConnection.Tools.CredentialSource == ToolCredentialSource.ConnectionSetup)
				{
					p_oConnection = p_oConnection.CloneConnection(null);
					p_oConnection.Tools = new ToolConnection();
					p_oConnection = ConnectionHelper.CloneConnection(p_oConnection, true, false, false, false, true);
					p_oConnection.Tools.PreparedDomain = p_oConnection.HostDomain;
					p_oConnection.Tools.PreparedPassword = p_oConnection.HostPassword;
					p_oConnection.Tools.PreparedUserName = p_oConnection.HostUserName;

					return p_oConnection;
				}

				// For other sources, the entry is passed to the credential service and then the
				// same entry is returned, so the prepared fields are read from it as they stand.
				bool needPopup = CredentialService.GetCredentialDescriptorInfo(p_oConnection, null);
			}

			return p_oConnection;
		}

		/// <summary>
		/// Returns the text unchanged if any argument is null. Each Parent-mode definition is
		/// resolved against the folder under its Parent-mode name, with before-credentials passed
		/// as false.
		/// </summary>
		private static string ExpandParentVariables(string p_strFormula, Connection p_oConnection, Connection p_oParent, bool p_bBeforeConnection, int p_nLevel)
		{
			if (p_oConnection == null || p_strFormula == null || p_oParent == null)
				return p_strFormula;

			foreach (VariableDefinition oDefinition in s_variableDefinitions)
			{
				if (!oDefinition.SupportsMode(VariableMode.Parent))
					continue;

				p_strFormula = ReplaceWith(p_strFormula, VariableDefinition.BuildName(oDefinition.Name, VariableMode.Parent), oDefinition.Action, p_oParent, VariableMode.Parent, false, p_bBeforeConnection, p_nLevel + 1);
			}

			return p_strFormula;
		}

		/// <summary>
		/// Per definition, the order is: the parent-mode name from the folder, then each
		/// linked-type prefix from its linked entry, then the plain name from the entry itself.
		/// Before connection, definitions not marked for ad hoc use are skipped, so their tokens
		/// stay in the text.
		/// </summary>
		private static string ExpandAllVariables(string p_strFormula, bool p_bBeforeCredentials, bool p_bBeforeConnection, Connection p_oConnection, Connection p_oParent, int p_nLevel)
		{
			if (p_oConnection == null || p_strFormula == null)
				return p_strFormula;

			string strNewValue = NormalizeVariables(p_strFormula);

			foreach (DataSourceVariable oDatasourceVariable in AppSettings.Settings.DataSourceVariables)
			{
				if (string.IsNullOrEmpty(oDatasourceVariable.Name) || string.IsNullOrEmpty(oDatasourceVariable.Value))
				{
					continue;
				}

				strNewValue = ReplaceWith(strNewValue, oDatasourceVariable.Name, () => oDatasourceVariable.Value);
			}

			foreach (OptionVariable optionvariable in AppConfig.ActionQueueSettings.VariablesArray)
			{
				if (string.IsNullOrEmpty(optionvariable.Name) || string.IsNullOrEmpty(optionvariable.SafeValue))
				{
					continue;
				}

				strNewValue = ReplaceWith(strNewValue, optionvariable.Name, () => optionvariable.Value);
			}

			foreach (VariableDefinition oDefinition in s_variableDefinitions)
			{
				if (p_bBeforeConnection && !oDefinition.SupportAddhoc)
					continue;

				if (p_oParent != null && oDefinition.SupportsMode(VariableMode.Parent))
				{
					strNewValue = ReplaceWith(strNewValue, VariableDefinition.BuildName(oDefinition.Name, VariableMode.Parent), oDefinition.Action, p_oParent, VariableMode.Parent, p_bBeforeCredentials, p_bBeforeConnection, p_nLevel + 1);
				}

				foreach (ConnectionTypeDescriptor oDescriptor in ConnectionTree.TypeDescriptors)
				{
					if (string.IsNullOrEmpty(oDescriptor.Prefix))
						continue;

					// A plain text check for this descriptor's prefix comes before
					// ResolveConnection. The linked entry is looked up only when a token with that
					// prefix is actually present.
					if (!strNewValue.Contains(StringTable.ReadString(31075) + oDescriptor.Prefix + StringTable.ReadString(25567)))
						continue;

					if (!oDescriptor.Supports(oDefinition))
						continue;

					Connection oLinkedConnection = oDescriptor.ResolveConnection(p_oConnection);

					// When no linked entry is found, that prefix's tokens are left in the text
					// rather than emptied.
					if (oLinkedConnection != null)
					{
						strNewValue = ReplaceWith(strNewValue, oDescriptor.BuildName(oDefinition.Name), oDefinition.Action, oLinkedConnection, oDescriptor.Mode, p_bBeforeCredentials, p_bBeforeConnection, p_nLevel + 1);
					}
				}

				// Default-mode names come last, so a prefixed token is replaced from its own
				// source before the bare name is looked at.
				if (oDefinition.SupportDefault)
				{
					strNewValue = ReplaceWith(strNewValue, VariableDefinition.BuildName(oDefinition.Name, VariableMode.Default), oDefinition.Action, p_oConnection, VariableMode.Default, p_bBeforeCredentials, p_bBeforeConnection, p_nLevel + 1);
				}
			}

			return strNewValue;
		}

		/// <summary>
		/// Globals get an empty mode list, an empty example, the prefix flag off and the
		/// default-only flag on.
		/// </summary>
		private static void AddGlobal(string p_strName, string p_strDescription, VariableResolver p_oResolver)
		{
			AddVariable2(p_strName, p_strDescription, string.Empty, new VariableMode[0], p_oResolver, false, true);
		}

		/// <summary>
		/// Each sample pairs a name with an example text. Some examples are shared by more than one
		/// sample.
		/// </summary>
		private static void InitializeSamples()
		{
			s_samples.Add(new VariableSample(StringTable.ReadString(33426), StringTable.ReadString(33461)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33490), StringTable.ReadString(33461)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33517), StringTable.ReadString(33536)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33607), StringTable.ReadString(33636)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33665), StringTable.ReadString(33706)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33765), StringTable.ReadString(33816)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33887), StringTable.ReadString(33906)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33961), StringTable.ReadString(33984)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33989), StringTable.ReadString(34010)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34045), StringTable.ReadString(34074)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34141), StringTable.ReadString(34168)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34215), StringTable.ReadString(34228)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34382), StringTable.ReadString(34401)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34508), StringTable.ReadString(34537)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34592), StringTable.ReadString(34631)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34748), StringTable.ReadString(34765)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34967), StringTable.ReadString(33984)));
			s_samples.Add(new VariableSample(StringTable.ReadString(34994), StringTable.ReadString(35019)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35062), StringTable.ReadString(35073)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35172), StringTable.ReadString(35073)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35185), StringTable.ReadString(35210)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35235), StringTable.ReadString(35256)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35277), StringTable.ReadString(35304)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35365), StringTable.ReadString(35382)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35403), StringTable.ReadString(35420)));
			s_samples.Add(new VariableSample(StringTable.ReadString(33490), StringTable.ReadString(35473)));
			s_samples.Add(new VariableSample(StringTable.ReadString(35524), StringTable.ReadString(35553)));
		}

		/// <summary>
		/// With an empty key, or a key not found, the text is returned and the provider is never
		/// called. Otherwise every occurrence is replaced by one value using ordinal matching.
		/// Unlike the resolver overload, the value is not expanded again.
		/// </summary>
		private static string ReplaceWith(string p_strText, string p_strKey, VariableValueProvider p_oProvider)
		{
			if (string.IsNullOrEmpty(p_strKey) || !p_strText.Contains(p_strKey))
				return p_strText;

			return p_strText.Replace(p_strKey, EncodeValue(p_oProvider()));
		}

		/// <summary>
		/// The resolver is called once, even if the key appears several times. The value is encoded
		/// first and then, if it holds the variable marker, expanded again against the same
		/// connection as a before-connection, no-environment pass at a raised level.
		/// </summary>
		private static string ReplaceWith(string p_strText, string p_strKey, VariableResolver p_oResolver, Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection, int p_nLevel)
		{
			if (string.IsNullOrEmpty(p_strKey) || !p_strText.Contains(p_strKey))
				return p_strText;

			string strValue = EncodeValue(p_oResolver(p_oConnection, p_eMode, p_bBeforeCredentials, p_bBeforeConnection));

			if (!string.IsNullOrEmpty(strValue) && strValue.Contains(StringTable.ReadString(31075)))
			{
				strValue = ExpandVariablesNoEnvironment(strValue, p_bBeforeCredentials, p_oConnection, p_nLevel + 1);
			}

			return p_strText.Replace(p_strKey, strValue);
		}

		/// <summary>
		/// Encoding depends on a per-thread flag, so concurrent expansions on other threads are not
		/// affected by ExpandConnection.
		/// </summary>
		private static string EncodeValue(string p_strValue)
		{
			return s_bXmlText ? StringUtils.XmlEncode(p_strValue) : p_strValue;
		}

		/// <summary>
		/// Rewrites the alternative spelling to the canonical key before any replacement, so later
		/// steps need to match only one form.
		/// </summary>
		private static string NormalizeVariables(string p_strText)
		{
			return p_strText.Replace(StringTable.ReadString(35660), StringTable.ReadString(31766));
		}

		/// <summary>
		/// The expanded name is used for the parent folder and the plain name in every other mode.
		/// </summary>
		private static string ResolveName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (p_eMode == VariableMode.Parent)
				return p_oConnection.NameExpanded;

			return p_oConnection.Name;
		}

		private static string ResolveApplicationPath(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return AppPaths.ExecutableDirectory;
		}

		/// <summary>
		/// Bounds are floats, formatted with the invariant culture, so the output does not depend
		/// on the user's decimal separator. A width of 1920 gives "1920".
		/// </summary>
		private static string ResolveScreenWidth(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			DisplayInfo oDisplay = AppServices.DisplayService.GetDisplayInfo();
			RectangleF oBounds = oDisplay.Bounds;
			return oBounds.Width.ToString(CultureInfo.InvariantCulture);
		}

		private static string ResolveScreenHeight(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			DisplayInfo oDisplay = AppServices.DisplayService.GetDisplayInfo();
			RectangleF oBounds = oDisplay.Bounds;
			return oBounds.Height.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The working area comes from the same display info as the bounds but uses its WorkingArea
		/// rectangle.
		/// </summary>
		private static string ResolveWorkingAreaWidth(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			DisplayInfo oDisplay = AppServices.DisplayService.GetDisplayInfo();
			RectangleF oBounds = oDisplay.WorkingArea;
			return oBounds.Width.ToString(CultureInfo.InvariantCulture);
		}

		private static string ResolveWorkingAreaHeight(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			DisplayInfo oDisplay = AppServices.DisplayService.GetDisplayInfo();
			RectangleF oBounds = oDisplay.WorkingArea;
			return oBounds.Height.ToString(CultureInfo.InvariantCulture);
		}

		private static string ResolveApplicationName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return HostUtilities.ApplicationName;
		}

		private static string ResolveApplicationVersion(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return HostUtilities.ApplicationVersion;
		}

		private static string ResolveSessionDataSourceName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return SecurityContext.CurrentDataSourceName;
		}

		/// <summary>
		/// Uses the current culture's short date pattern, so the text varies with regional
		/// settings.
		/// </summary>
		private static string ResolveDate(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return DateTime.Now.ToShortDateString();
		}

		/// <summary>
		/// The culture short date with two separator strings from the string table removed.
		/// </summary>
		private static string ResolveDateEncoded(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return DateTime.Now.ToShortDateString().Replace(StringTable.ReadString(30386), string.Empty).Replace(StringTable.ReadString(9320), string.Empty);
		}

		/// <summary>
		/// Formatted with a custom pattern read from the string table.
		/// </summary>
		private static string ResolveTimeWithSeconds(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return DateTime.Now.ToString(StringTable.ReadString(35691));
		}

		private static string ResolveTime(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return DateTime.Now.ToShortTimeString();
		}

		private static string ResolveTimeEncoded(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return DateTime.Now.ToString(StringTable.ReadString(35708));
		}

		private static string ResolveTimeWithSecondsEncoded(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return DateTime.Now.ToString(StringTable.ReadString(35708));
		}

		private static string ResolveMachineName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return Environment.MachineName;
		}

		/// <summary>
		/// User name, domain and password are withheld, giving an empty string, unless the current
		/// data source allows data source variables. The data source name is not gated this way.
		/// </summary>
		private static string ResolveDataSourceUserName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (!AppSettings.CurrentDataSource.AllowDataSourceVariables)
				return string.Empty;

			return AppSettings.CurrentUser.UserName;
		}

		private static string ResolveDataSourceName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return AppSettings.CurrentDataSource.Name;
		}

		/// <summary>
		/// Email and profile fields give an empty string when there is no data source, no security
		/// object or no user entity.
		/// </summary>
		private static string ResolveDataSourceUserEmail(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (AppSettings.CurrentDataSource == null || AppSettings.CurrentDataSource.Security == null)
				return string.Empty;

			UserEntity oUserEntity = AppSettings.CurrentDataSource.Security.GetUserEntity();

			if (oUserEntity == null)
				return string.Empty;

			return oUserEntity.UserAccount.Email;
		}

		private static string ResolveDataSourceUserFirstName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (AppSettings.CurrentDataSource == null || AppSettings.CurrentDataSource.Security == null)
				return string.Empty;

			UserEntity oUserEntity = AppSettings.CurrentDataSource.Security.GetUserEntity();

			if (oUserEntity == null)
				return string.Empty;

			return oUserEntity.UserProfile.FirstName;
		}

		private static string ResolveDataSourceUserLastName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (AppSettings.CurrentDataSource == null || AppSettings.CurrentDataSource.Security == null)
				return string.Empty;

			UserEntity oUserEntity = AppSettings.CurrentDataSource.Security.GetUserEntity();

			if (oUserEntity == null)
				return string.Empty;

			return oUserEntity.UserProfile.LastName;
		}

		private static string ResolveDataSourceUserPhone(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (AppSettings.CurrentDataSource == null || AppSettings.CurrentDataSource.Security == null)
				return string.Empty;

			UserEntity oUserEntity = AppSettings.CurrentDataSource.Security.GetUserEntity();

			if (oUserEntity == null)
				return string.Empty;

			return oUserEntity.UserProfile.Phone;
		}

		private static string ResolveDataSourceDomain(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (!AppSettings.CurrentDataSource.AllowDataSourceVariables)
				return string.Empty;

			return AppSettings.CurrentUser.Domain;
		}

		/// <summary>
		/// Turns the stored SecureString into a plain string when data source variables are
		/// allowed.
		/// </summary>
		private static string ResolveDataSourcePassword(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (!AppSettings.CurrentDataSource.AllowDataSourceVariables)
				return string.Empty;

			return StringUtils.FromSecureString(AppSettings.CurrentUser.Password);
		}

		/// <summary>
		/// In web modes the group details host is used. A null or empty host is returned as it is.
		/// A token inside the host is replaced with the entry's expanded name, through the provider
		/// overload, so this inner value is not expanded further.
		/// </summary>
		private static string ResolveHost(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (IsWebModes(p_eMode))
				return p_oConnection.GroupDetails.Host;

			if (string.IsNullOrEmpty(p_oConnection.Host))
				return p_oConnection.Host;

			string strHost = p_oConnection.Host;

			if (strHost.Contains(StringTable.ReadString(35721)))
			{
				strHost = ReplaceWith(strHost, StringTable.ReadString(35721), () => p_oConnection.NameExpanded);
			}

			return strHost;
		}

		/// <summary>
		/// Same steps as ResolveHost, then cut at the first separator by FirstSegment.
		/// </summary>
		private static string ResolveHostShort(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (IsWebModes(p_eMode))
				return FirstSegment(p_oConnection.GroupDetails.Host);

			if (string.IsNullOrEmpty(p_oConnection.Host))
				return p_oConnection.Host;

			string strHost = p_oConnection.Host;

			if (strHost.Contains(StringTable.ReadString(35721)))
			{
				strHost = ReplaceWith(strHost, StringTable.ReadString(35721), () => p_oConnection.NameExpanded);
			}

			return FirstSegment(strHost);
		}

		/// <summary>
		/// Order of precedence: the group details IP in web modes when set, then the metadata IP
		/// when set, then the host IP.
		/// </summary>
		private static string ResolveIP(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (IsWebModes(p_eMode) && !string.IsNullOrEmpty(p_oConnection.GroupDetails.IP))
				return p_oConnection.GroupDetails.IP;

			if (!string.IsNullOrEmpty(p_oConnection.MetaInformation.IP))
				return p_oConnection.MetaInformation.IP;

			return p_oConnection.HostIP;
		}

		private static string ResolveMAC(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.MAC;
		}

		private static string ResolveCustomField1(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.CustomField1Value;
		}

		/// <summary>
		/// When the contact comes from a linked entry, the value is read from that entry. If the
		/// link cannot be found, an empty string is returned rather than this entry's own field.
		/// </summary>
		private static string ResolveContactName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (p_oConnection.MetaInformation.ContactMode == ContactMode.Connection)
			{
				Connection oContact = ConnectionHelper.FindConnectionById(p_oConnection.MetaInformation.ContactLinkID);
				return oContact != null ? oContact.MetaInformation.ContactUsername : string.Empty;
			}

			return p_oConnection.MetaInformation.ContactUsername;
		}

		private static string ResolveVpnUserName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.VPN.UserName;
		}

		/// <summary>
		/// When password variables are not allowed, are disabled, or the call is before connection,
		/// a fixed string from the string table is returned instead of the VPN password.
		/// </summary>
		private static string ResolveVpnPassword(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (p_oConnection.AllowPasswordVariable && !ConnectionHelper.Settings.DisablePasswordVariable && !p_bBeforeConnection)
				return p_oConnection.VPN.Password;

			return StringTable.ReadString(35734);
		}

		private static string ResolveVpnDomain(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.VPN.Domain;
		}

		private static string ResolveVpnName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.VPN.Name;
		}

		private static string ResolveContactDomain(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (p_oConnection.MetaInformation.ContactMode == ContactMode.Connection)
			{
				Connection oContact = ConnectionHelper.FindConnectionById(p_oConnection.MetaInformation.ContactLinkID);
				return oContact != null ? oContact.MetaInformation.ContactDomain : string.Empty;
			}

			return p_oConnection.MetaInformation.ContactDomain;
		}

		/// <summary>
		/// Same gating as the VPN password, with its own placeholder string. When allowed, the
		/// password comes from the linked contact entry, or is empty if that entry is missing.
		/// </summary>
		private static string ResolveContactPassword(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (!p_oConnection.AllowPasswordVariable || ConnectionHelper.Settings.DisablePasswordVariable || p_bBeforeConnection)
				return StringTable.ReadString(35763);

			if (p_oConnection.MetaInformation.ContactMode != ContactMode.Connection)
				return p_oConnection.MetaInformation.ContactPassword;

			Connection oContact = ConnectionHelper.FindConnectionById(p_oConnection.MetaInformation.ContactLinkID);
			return oContact != null ? oContact.MetaInformation.ContactPassword : string.Empty;
		}

		private static string ResolveVirtualMachineName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.VirtualMachineName;
		}

		private static string ResolveSerialNumber(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.SerialNumber;
		}

		private static string ResolveServiceTag(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.ServiceTag;
		}

		private static string ResolveTypingMacroPassword(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.Events.AfterConnectionTypingMacroPassword;
		}

		/// <summary>
		/// Only the password is gated. Domain and user name below are prepared and returned before
		/// connection too.
		/// </summary>
		private static string ResolveToolsPassword(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			if (!p_oConnection.AllowPasswordVariable || ConnectionHelper.Settings.DisablePasswordVariable || p_bBeforeConnection)
				return StringTable.ReadString(35800);

			p_oConnection = GetPreparedCredential(p_oConnection);
			return p_oConnection.Tools.PreparedPassword;
		}

		private static string ResolveToolsDomain(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			p_oConnection = GetPreparedCredential(p_oConnection);
			return p_oConnection.Tools.PreparedDomain;
		}

		private static string ResolveToolsUserName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			p_oConnection = GetPreparedCredential(p_oConnection);
			return p_oConnection.Tools.PreparedUserName;
		}

		private static string ResolveCustomField2(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.CustomField2Value;
		}

		private static string ResolveCustomField3(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.CustomField3Value;
		}

		private static string ResolveCustomField4(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.CustomField4Value;
		}

		private static string ResolveCustomField5(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.CustomField5Value;
		}

		private static string ResolveEmail(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.Email;
		}

		private static string ResolveCompany(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.Company;
		}

		/// <summary>
		/// The location text is built with its flag set only after connection.
		/// </summary>
		private static string ResolveLocation(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return ConnectionLabels.GetConnectionLocation(p_oConnection, !p_bBeforeConnection);
		}

		private static string ResolveHostMachineName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.MachineName;
		}

		/// <summary>
		/// A port of 0 or less gives an empty string, so a formula never shows a meaningless port.
		/// A port of 3389 gives "3389" whatever the culture.
		/// </summary>
		private static string ResolvePort(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			int nPort = p_oConnection.HostPort;

			if (nPort > 0)
			{
				return nPort.ToString(CultureInfo.InvariantCulture);
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the entry's HostWithPort property as it stands.
		/// </summary>
		private static string ResolveHostWithPort(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.HostWithPort;
		}

		/// <summary>
		/// Reads the clipboard text at the moment the token is expanded.
		/// </summary>
		private static string ResolveClipboard(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return ClipboardHelper.GetText();
		}

		private static string ResolveLastError(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return AppServices.ErrorReporter.LastErrorMessage;
		}

		private static string ResolveServerManagementUrl(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			return p_oConnection.MetaInformation.ServerRemoteManagementUrl;
		}

		/// <summary>
		/// Only an absolute URI yields a host. A null value, or a bare name with no scheme, fails
		/// TryCreate and gives an empty string.
		/// </summary>
		private static string ResolveServerManagementHostName(Connection p_oConnection, VariableMode p_eMode, bool p_bBeforeCredentials, bool p_bBeforeConnection)
		{
			Uri oUri;

			if (Uri.TryCreate(p_oConnection.MetaInformation.ServerRemoteManagementUrl, UriKind.Absolute, out oUri))
				return oUri.Host;

			return string.Empty;
		}

		#endregion

		#region Private Attributes

		/// <summary>
		/// Filled once by InitializeSamples and exposed only as copies through Samples.
		/// </summary>
		private static readonly List<VariableSample> s_samples = new List<VariableSample>();

		/// <summary>
		/// Registration order matters: expansion walks this list in order, and the first definition
		/// that matches a key consumes every occurrence of it.
		/// </summary>
		private static readonly List<VariableDefinition> s_variableDefinitions = new List<VariableDefinition>();

		/// <summary>Set while the XML form of an entry is expanded (<see cref="ExpandConnection"/>): the values put in it are XML-encoded.</summary>
		[ThreadStatic]
		private static bool s_bXmlText;

		#endregion
	}
}
