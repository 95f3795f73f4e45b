/*
 * Wraps the static LicenseManager in an ILicenseInfo and INamed instance, so callers work with an
 * object instead of static calls. Every property reads LicenseManager on each access and every
 * method forwards to it, so the facade holds no state of its own. Values can therefore change
 * between reads after calls such as Activate, Register, Deactivate or Refresh. IsFreeEdition is
 * the only property with a setter, and it writes straight through to LicenseManager.
 */
using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    internal class LicenseFacade : ILicenseInfo, INamed
    {
        public string ProductKey
        {
            get { return LicenseManager.ProductKey; }
        }

        public string ProductEdition
        {
            get { return LicenseManager.ProductEdition; }
        }

        public int LicenseCount
        {
            get { return LicenseManager.LicenseCount; }
        }

        public bool IsBeta
        {
            get { return LicenseManager.IsBeta; }
        }

        /// <summary>
        /// IsActivated maps to LicenseManager.IsLicensed, not to a member of the same name.
        /// </summary>
        public bool IsActivated
        {
            get { return LicenseManager.IsLicensed; }
        }

        public bool IsFreeEdition
        {
            get { return LicenseManager.IsFreeEdition; }

            set { LicenseManager.IsFreeEdition = value; }
        }

        public bool IsOfflineAllowed
        {
            get { return LicenseManager.IsOfflineAllowed; }
        }

        public bool IsExpired
        {
            get { return LicenseManager.IsExpired; }
        }

        public bool IsTrial
        {
            get { return LicenseManager.IsTrial; }
        }

        public bool IsSubscription
        {
            get { return LicenseManager.IsSubscription; }
        }

        public string OwnerName
        {
            get { return LicenseManager.OwnerName; }
        }

        /// <summary>
        /// DisplayLabel comes from StringTable by a fixed numeric id and is read again on every
        /// access.
        /// </summary>
        public string DisplayLabel
        {
            get { return StringTable.ReadString(66835); }
        }

        public int RemainingDays
        {
            get { return LicenseManager.RemainingDays; }
        }

        public DateTime? UpgradeExpirationDate
        {
            get { return LicenseManager.UpgradeExpiration; }
        }

        public void Activate()
        {
            LicenseManager.Activate();
        }

        public bool IsRegistered()
        {
            return LicenseManager.IsRegistered();
        }

        /// <summary>
        /// Always passes true to LicenseManager.CheckRegistration; callers of this facade cannot
        /// choose another value.
        /// </summary>
        public RegistrationError CheckRegistration()
        {
            return LicenseManager.CheckRegistration(true);
        }

        public void Register()
        {
            LicenseManager.Register();
        }

        public string GetEditionName(ApplicationEdition edition)
        {
            return LicenseManager.GetEditionName(edition);
        }

        /// <summary>
        /// Adds a fixed true after the key, so every expiration lookup through this facade uses
        /// that same setting.
        /// </summary>
        public DateTime? GetLicenseExpiration(string key)
        {
            return LicenseManager.GetLicenseExpiration(key, true);
        }

        public string GetSerialNumber()
        {
            return LicenseManager.GetSerialNumber();
        }

        public string GetMachineId()
        {
            return LicenseManager.GetMachineId();
        }

        public bool ValidateKey(string license)
        {
            return LicenseManager.ValidateKey(license);
        }

        public void Deactivate()
        {
            LicenseManager.Deactivate();
        }

        /// <summary>
        /// Hands the name and password straight to LicenseManager; nothing is kept in this object.
        /// </summary>
        public void SetCredentials(string name, string password)
        {
            LicenseManager.SetCredentials(name, password);
        }

        /// <summary>
        /// After Refresh, property reads still go to LicenseManager, since the facade caches none
        /// of them.
        /// </summary>
        public void Refresh()
        {
            LicenseManager.Refresh();
        }

        public bool CanUseFeature(bool verbose, bool emptydatasource = false)
        {
            return LicenseManager.CanUseFeature(verbose);
        }

        public bool IsOnline()
        {
            return LicenseManager.IsOnline();
        }

        public bool IsUpgradeRequired()
        {
            return LicenseManager.IsUpgradeRequired();
        }
    }
}
