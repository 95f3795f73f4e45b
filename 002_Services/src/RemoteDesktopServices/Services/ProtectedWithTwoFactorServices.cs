/*
 * Keeps one shared, fixed-order set of two-factor descriptors and answers lookups and validity
 * checks against it. A static registry creates each descriptor once in its static constructor and
 * lists them with a "no two-factor" entry first. Lookups by type or by name scan that list and
 * return the first match, or null if nothing matches. The validation and configuration checks find
 * the descriptor for a TwoFactorInfo and hand off to it only when a real check is needed. The
 * public provider forwards to the registry, so every caller sees the same descriptor instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    internal static class TwoFactorRegistry
    {
        private static readonly List<ITwoFactorDescriptor> descriptorList;

        static TwoFactorRegistry()
        {
            // The list must exist before the adds below. The order of the adds sets the order of
            // Descriptors, and it decides which entry FirstOrDefault returns if two descriptors
            // share a type or name.
            descriptorList = new List<ITwoFactorDescriptor>();
            GoogleAuthenticatorDescriptor = new GoogleAuthenticatorDescriptor();
            YubikeyDescriptor = new YubikeyDescriptor();
            EmailTwoFactorDescriptor = new EmailDescriptor();
            DuoDescriptor = new DuoDescriptor();
            SmsTwoFactorDescriptor = new SmsDescriptor();
            AzureMfaTwoFactorDescriptor = new AzureMfaDescriptor();
            RadiusTwoFactorDescriptor = new RadiusDescriptor();
            VascoSoapTwoFactorDescriptor = new VascoSoapDescriptor();
            // The no-two-factor descriptor has no property of its own, so it can be reached only
            // through Descriptors or the lookups.
            descriptorList.Add(new NoTwoFactorDescriptor());
            descriptorList.Add(GoogleAuthenticatorDescriptor);
            descriptorList.Add(YubikeyDescriptor);
            descriptorList.Add(EmailTwoFactorDescriptor);
            descriptorList.Add(DuoDescriptor);
            descriptorList.Add(SmsTwoFactorDescriptor);
            descriptorList.Add(AzureMfaTwoFactorDescriptor);
            descriptorList.Add(RadiusTwoFactorDescriptor);
            descriptorList.Add(VascoSoapTwoFactorDescriptor);
        }

        public static AzureMfaDescriptor AzureMfaTwoFactorDescriptor
        {
            get; private set;
        }

        /// <summary>
        /// Builds a new array on each call, so a caller that changes the returned array does not
        /// change the registry's list.
        /// </summary>
        public static ITwoFactorDescriptor[] Descriptors => descriptorList.ToArray();

        public static DuoDescriptor DuoDescriptor
        {
            get; private set;
        }

        public static EmailDescriptor EmailTwoFactorDescriptor
        {
            get; private set;
        }

        public static GoogleAuthenticatorDescriptor GoogleAuthenticatorDescriptor
        {
            get; private set;
        }

        public static RadiusDescriptor RadiusTwoFactorDescriptor
        {
            get; private set;
        }

        public static SmsDescriptor SmsTwoFactorDescriptor
        {
            get; private set;
        }

        public static VascoSoapDescriptor VascoSoapTwoFactorDescriptor
        {
            get; private set;
        }

        public static YubikeyDescriptor YubikeyDescriptor
        {
            get; private set;
        }

        public static ITwoFactorDescriptor GetDescriptorByType(TwoFactorAuthenticationType authenticationType)
        {
            return descriptorList.FirstOrDefault(descriptor => descriptor.AuthenticationType == authenticationType);
        }

        public static ITwoFactorDescriptor GetDescriptorByName(string name)
        {
            return descriptorList.FirstOrDefault(descriptor => descriptor.Name == name);
        }

        /// <summary>
        /// Null info is invalid, and type None is valid without any descriptor lookup. A type with
        /// no registered descriptor is invalid. Info that is not yet configured counts as valid.
        /// For example, Duo with IsConfigured false returns true without calling the Duo
        /// descriptor.
        /// </summary>
        public static Boolean IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
        {
            if (twoFactorInfo == null)
                return false;
            if (twoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.None)
                return true;
            ITwoFactorDescriptor descriptor = GetDescriptorByType(twoFactorInfo.AuthenticationType);
            if (descriptor == null)
                return false;
            if (twoFactorInfo.IsConfigured == false)
                return true;
            return descriptor.IsValid(twoFactorInfo, dataSource);
        }

        /// <summary>
        /// Unlike IsValid, this returns false for a known type whose IsConfigured is false. It
        /// returns true only for None, or for a registered type that is configured.
        /// </summary>
        public static Boolean IsTwoFactorConfigured(TwoFactorInfo twoFactorInfo)
        {
            if (twoFactorInfo == null)
                return false;
            if (twoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.None)
                return true;
            ITwoFactorDescriptor descriptor = GetDescriptorByType(twoFactorInfo.AuthenticationType);
            if (descriptor == null)
                return false;
            if (twoFactorInfo.IsConfigured == true)
                return true;
            return false;
        }
    }

    public class TwoFactorProvider : ITwoFactorAuthenticationProvider, INamed
    {
        /// <summary>
        /// Instance members forward to the static registry, so all provider instances share its
        /// descriptors.
        /// </summary>
        public ITwoFactorDescriptor[] Descriptors => TwoFactorRegistry.Descriptors;

        /// <summary>
        /// The display name is read from the string table by id on each access.
        /// </summary>
        public String DisplayName => StringTable.ReadString(560136);

        public ITwoFactorDescriptor GetDescriptorByType(TwoFactorAuthenticationType authenticationType)
        {
            return TwoFactorRegistry.GetDescriptorByType(authenticationType);
        }

        public ITwoFactorDescriptor GetDescriptorByName(string name)
        {
            return TwoFactorRegistry.GetDescriptorByName(name);
        }

        public Boolean IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
        {
            return TwoFactorRegistry.IsValid(twoFactorInfo, dataSource);
        }
    }
}
