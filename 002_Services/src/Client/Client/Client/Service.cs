/*
 * Decides whether a connection may be added or edited, and whether an add-on name is allowed, by
 * looking values up in three static dictionaries that are each built on first use.
 * CanAddConnection and CanEditConnection take the connection's type value and look it up in the
 * supported-actions table. If the type's text matches one string-table entry, they check the
 * connection's Id against the add-on ID set instead of the flags. The add-on ID set is filled from
 * entries found by the three Is…AddOn predicates, and IsAddOnAllowed reads a separate table of
 * names.
 */
using System;
using System.Linq;

namespace App.Connections
{
    /// <summary>
    /// Holds only static state, so every caller shares the same three cached tables for the life of
    /// the process.
    /// </summary>
    public class ConnectionActionPolicy
    {
        /// <summary>
        /// Bit flags, so one value can grant both actions and callers test single bits with a mask.
        /// </summary>
        [System.FlagsAttribute]
        enum SupportedAction : int
        {
            /// <summary>
            /// Stored for types that are listed but grant nothing, which still passes ContainsKey.
            /// </summary>
            None = 0,
            Add = 1,
            Edit = 2,
            /// <summary>
            /// Equals Add | Edit (1 | 2 = 3), so masking it with Add or with Edit gives a non-zero
            /// result.
            /// </summary>
            AddEdit = 3,
        }

        /// <summary>
        /// Keys are boxed enum values of several enum types; a boxed enum equals another only when
        /// both type and number match, so (ConnectionType)3 and (ContactConnectionType)3 are
        /// separate keys.
        /// </summary>
        static System.Collections.Generic.Dictionary<object, SupportedAction> supportedActions;

        /// <summary>
        /// Maps add-on names to a flag that IsAddOnAllowed returns; null until AllowedAddOns first
        /// builds it.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, bool> allowedAddOns;

        /// <summary>
        /// Set of add-on ID strings, built from the registered add-on entries on first access
        /// through AddOnIds.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, bool> addOnIds = null;

        /// <summary>
        /// Builds the set on the first read; later reads return the same instance.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, bool> AddOnIds
        {
            get
            {
                if (addOnIds == null)
                    InitializeAddOnIds();
                return addOnIds;
            }
        }

        /// <summary>
        /// Lazily built on the first read, so IsMacApplication is read only once and its result
        /// stays cached for later calls.
        /// </summary>
        static System.Collections.Generic.Dictionary<object, SupportedAction> SupportedActions
        {
            get
            {
                if (supportedActions == null)
                    InitializeSupportedActions();
                return supportedActions;
            }
        }

        /// <summary>
        /// Same build-on-first-read pattern as the other two tables.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, bool> AllowedAddOns
        {
            get
            {
                if (allowedAddOns == null)
                    InitializeAllowedAddOns();
                return allowedAddOns;
            }
        }

        /// <summary>
        /// Returns true only when the type is listed and its flags include Add, or, for the add-on
        /// type, when the lowercased Id is in the add-on ID set.
        /// </summary>
        public static bool CanAddConnection(ConnectionAccessRight accessRight)
        {
            // The type value is used as a dictionary key, so it must be the boxed enum of the
            // exact type used in the table.
            object typeValue = ((ConnectionData)accessRight).TypeValue;


            // Types missing from the table fall to the final else and cannot be added.
            if (SupportedActions.ContainsKey(typeValue))
            {
                // One type, matched by its text form, skips the flag check and is decided per
                // add-on Id.
                if (typeValue.ToString() == StringTable.Get(547617))
                {
                    // The Id is lowercased before the case-sensitive lookup, so it matches a key
                    // only if that key's string is in the same lowercase form.
                    string addonId = ((ConnectionData)accessRight).Id.ToLower();

                    // Returns the stored value, which is true for every key InitializeAddOnIds
                    // adds, and false for an unknown Id.
                    if (AddOnIds.ContainsKey(addonId))
                        return AddOnIds[addonId];
                    else
                        return false;
                }

                // Masks out the Add bit: AddEdit gives 3 & 1 = 1, so true; Edit gives 2 & 1 = 0,
                // so false; None gives 0, so false.
                return (SupportedActions[typeValue] & SupportedAction.Add) == SupportedAction.Add;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the name's stored flag, or false when the name is absent; a null name makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static bool IsAddOnAllowed(string addOnName)
        {
            // The lookup compares names exactly and does not change their case, unlike the Id
            // lookup in the connection checks.
            if (AllowedAddOns.ContainsKey(addOnName))
                return AllowedAddOns[addOnName];
            else
                return false;
        }

        /// <summary>
        /// Uses the same branching as CanAddConnection, but accepts any granted action instead of
        /// needing the Add bit.
        /// </summary>
        public static bool CanEditConnection(ConnectionAccessRight accessRight)
        {
            object typeValue = ((ConnectionData)accessRight).TypeValue;

            if (SupportedActions.ContainsKey(typeValue))
            {
                // Same add-on branch as in CanAddConnection, so both methods give the same answer
                // for that type.
                if (typeValue.ToString() == StringTable.Get(547617))
                {
                    string addonId = ((ConnectionData)accessRight).Id.ToLower();
                    if (AddOnIds.ContainsKey(addonId))
                        return AddOnIds[addonId];
                    else
                        return false;
                }

                // Any non-zero flag counts: Edit (2) and AddEdit (3) are true, while None,
                // including a Mac-only entry on other platforms, is false.
                return SupportedActions[typeValue] != SupportedAction.None;
            }
            else
                return false;
        }

        /// <summary>
        /// Each of the three steps takes the first matching entry from the app's registered add-on
        /// lists and stores its AddOnID text as a key.
        /// </summary>
        static void InitializeAddOnIds()
        {
            // Dictionary.Add throws if two steps produce the same ID string, which would stop the
            // set from being built.
            addOnIds = new System.Collections.Generic.Dictionary<string, bool>();
            // The casts to SessionAddOnWrapper and IAddOn match the type test already made in
            // IsSecureCrtAddOn.
            addOnIds.Add(((RemoteDesktopManager.AddOn.IAddOn)((SessionAddOnWrapper)AppServices.SessionAddOns.Entries.FirstOrDefault(IsSecureCrtAddOn)).SessionAddOn).AddOnID.ToString(), true);
            // Uses the same session add-on list as the step above, but with a different predicate.
            addOnIds.Add(((RemoteDesktopManager.AddOn.IAddOn)((SessionAddOnWrapper)AppServices.SessionAddOns.Entries.FirstOrDefault(IsWindowsExplorerAddOn)).SessionAddOn).AddOnID.ToString(), true);
            // Reads from the VPN add-on list, whose wrapper exposes the add-on through AddOn
            // rather than SessionAddOn.
            addOnIds.Add(((RemoteDesktopManager.AddOn.IAddOn)((VpnAddOnWrapper)AppServices.VpnAddOns.Entries.FirstOrDefault(IsCiscoAnyConnectAddOn)).AddOn).AddOnID.ToString(), true);
        }

        /// <summary>
        /// A collection initializer calls Add for each entry, so repeating an enum value of the
        /// same type throws ArgumentException when the table is first built.
        /// </summary>
        static void InitializeSupportedActions()
        {
            // Most entries grant AddEdit. One entry grants only Edit, and two depend on
            // IsMacApplication, which is read once here.
            supportedActions = new System.Collections.Generic.Dictionary<object, SupportedAction>()
            {
            { (Daldevel.RemoteDesktopManager.ConnectionType)18, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)3, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)26, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)32, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)9, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)91, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)68, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)60, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)6, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)61, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)8, SupportedAction.Edit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)1, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)7, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)79, AppServices.AssemblyInfo.IsMacApplication ? SupportedAction.AddEdit : SupportedAction.None },
            { (Daldevel.RemoteDesktopManager.ConnectionType)5, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)64, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)53, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)43, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)70, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)39, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)81, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)76, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)71, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)77, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)74, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)49, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)47, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)17, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)90, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)84, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)85, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)86, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)93, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)88, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ConnectionType)87, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)3, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)2, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)0, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)1, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)5, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.ContactConnectionType)6, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)19, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)13, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)0, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)2, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)9, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)23, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)16, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)21, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)14, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)11, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)15, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)29, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.CredentialResolverConnectionType)17, AppServices.AssemblyInfo.IsMacApplication ? SupportedAction.AddEdit : SupportedAction.None },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)3, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)1, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)2, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)9, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)6, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)12, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)13, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)10, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)8, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)14, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DataEntryConnectionType)11, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)2, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)7, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)8, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)5, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)10, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)0, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)6, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)9, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)1, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)3, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.GroupConnectionType)11, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.SessionToolConnectionType)13, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.SessionToolConnectionType)0, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.SessionToolConnectionType)8, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.SessionToolConnectionType)5, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.SessionToolConnectionType)14, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)8, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)0, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)2, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)6, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)3, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)5, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)1, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)7, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)10, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.DocumentConnectionType)9, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)5, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)6, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)9, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)3, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)7, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)2, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)4, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)10, SupportedAction.AddEdit },
            { (Daldevel.RemoteDesktopManager.VPNApplication)11, SupportedAction.AddEdit }
            };
        }

        /// <summary>
        /// All four entries map to true, so IsAddOnAllowed in effect tests membership.
        /// </summary>
        static void InitializeAllowedAddOns()
        {
            // Keys come from the string table at build time; two equal strings would make the
            // initializer throw.
            allowedAddOns = new System.Collections.Generic.Dictionary<string, bool>()
            {
            { StringTable.Get(547628), true },
            { StringTable.Get(547647), true },
            { StringTable.Get(547672), true },
            { StringTable.Get(547701), true }
            };
        }

        /// <summary>
        /// Matches an entry only when it is a session wrapper whose add-on has the type this method
        /// tests for; other entries return false.
        /// </summary>
        static bool IsSecureCrtAddOn(ConnectionAddOnEntry entry)
        {
            return entry is SessionAddOnWrapper addon && addon.SessionAddOn is RemoteDesktopManager.AddOn.SecureCRTAddOn.SecureCRTAddOn;
        }

        /// <summary>
        /// Uses the same pattern test as IsSecureCrtAddOn, but with a different add-on type.
        /// </summary>
        static bool IsWindowsExplorerAddOn(ConnectionAddOnEntry entry)
        {
            return entry is SessionAddOnWrapper addon && addon.SessionAddOn is RemoteDesktopManager.AddOn.WindowsExplorerAddOn.WindowsExplorerAddOn;
        }

        /// <summary>
        /// Takes VPN entries, so it is used with the VPN add-on list rather than the session list.
        /// </summary>
        static bool IsCiscoAnyConnectAddOn(VpnAddOnEntry entry)
        {
            // The pattern variable is bound only when the type test succeeds, so AddOn is read
            // only on VpnAddOnWrapper entries.
            return entry is VpnAddOnWrapper addon && addon.AddOn is RemoteDesktopManager.AddOn.VPNAddOn.CiscoAnyConnectVPNAddOn;
        }
    }
}
