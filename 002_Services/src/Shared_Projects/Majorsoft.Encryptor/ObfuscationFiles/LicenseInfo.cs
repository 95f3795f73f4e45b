/*
 * Builds a static catalogue of open-source license records once, on first use of the class, and
 * exposes it as an array. Each LicenseInfo holds a name, version, license name, website, source
 * link and license file name, all read from StringTable by numeric ID. Entries that use the same
 * license share its StringTable ID, and several share one version ID.
 */
using System;


namespace App.Connections
{
	public static class OpenSourceLicenseCatalog
	{
		static OpenSourceLicenseCatalog()
		{
			// Running Initialize from the static constructor fills the array before any caller can
			// read OpenSourceLicenses.
			OpenSourceLicenseCatalog.Initialize();
		}

		public static LicenseInfo[] OpenSourceLicenses
		{
			get
			{
				// Returns the stored array itself, not a copy, so every caller shares the same
				// LicenseInfo instances.
				return OpenSourceLicenseCatalog.openSourceLicenses;
			}
			// The private setter means only Initialize can replace the catalogue.
			private set
			{
				OpenSourceLicenseCatalog.openSourceLicenses = value;
			}
		}

		private static void Initialize()
		{
			global::System.Collections.Generic.List<LicenseInfo> list = new global::System.Collections.Generic.List<LicenseInfo>();
			// Catalogue order follows the order of these Add calls, and ToArray keeps it.
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(589637),
				Version = StringTable.ReadString(589684),
				LicenseName = StringTable.ReadString(589691),
				Website = StringTable.ReadString(589730),
				SourceLink = StringTable.ReadString(589793),
				LicenseFileName = StringTable.ReadString(589862)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(589891),
				Version = StringTable.ReadString(589908),
				LicenseName = StringTable.ReadString(589691),
				Website = StringTable.ReadString(589915),
				SourceLink = StringTable.ReadString(589976),
				LicenseFileName = StringTable.ReadString(590047)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(590092),
				Version = StringTable.ReadString(2307),
				LicenseName = StringTable.ReadString(589691),
				Website = StringTable.ReadString(590107),
				SourceLink = StringTable.ReadString(590202),
				LicenseFileName = StringTable.ReadString(590271)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(590314),
				Version = StringTable.ReadString(590327),
				LicenseName = StringTable.ReadString(590334),
				Website = StringTable.ReadString(590409),
				SourceLink = StringTable.ReadString(590555),
				LicenseFileName = StringTable.ReadString(590689)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(590706),
				Version = StringTable.ReadString(231),
				LicenseName = StringTable.ReadString(590723),
				Website = StringTable.ReadString(590746),
				SourceLink = StringTable.ReadString(590807),
				LicenseFileName = StringTable.ReadString(590892)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(590937),
				Version = StringTable.ReadString(590946),
				LicenseName = StringTable.ReadString(590953),
				Website = StringTable.ReadString(591012),
				SourceLink = StringTable.ReadString(591069),
				LicenseFileName = StringTable.ReadString(591126)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(591163),
				Version = StringTable.ReadString(2307),
				LicenseName = StringTable.ReadString(591188),
				Website = StringTable.ReadString(591229),
				SourceLink = StringTable.ReadString(591304),
				LicenseFileName = StringTable.ReadString(591381)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(591434),
				Version = StringTable.ReadString(591453),
				LicenseName = StringTable.ReadString(589691),
				Website = StringTable.ReadString(591464),
				SourceLink = StringTable.ReadString(591507),
				LicenseFileName = StringTable.ReadString(591584)
			});
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(591631),
				Version = StringTable.ReadString(591646),
				LicenseName = StringTable.ReadString(590723),
				Website = StringTable.ReadString(591653),
				SourceLink = StringTable.ReadString(591708),
				LicenseFileName = StringTable.ReadString(591793)
			});
			// This entry sets no LicenseFileName, so that property keeps whatever default
			// LicenseInfo gives it.
			list.Add(new LicenseInfo
			{
				Name = StringTable.ReadString(591836),
				LicenseName = StringTable.ReadString(591859),
				Version = StringTable.ReadString(2307),
				Website = StringTable.ReadString(591870),
				SourceLink = StringTable.ReadString(591917)
			});
			// Assigned once, after every entry is added, so the array is never seen half-filled.
			OpenSourceLicenseCatalog.OpenSourceLicenses = list.ToArray();
		}

		private static LicenseInfo[] openSourceLicenses;
	}
}
