using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business;
using RestSharp;
using Daldevel.Utils;

namespace App.Connections
{
	public class LogSourceAdapter : ILogEntrySource, INamed
	{
		#region Constructor

		public LogSourceAdapter()
		{
		}

		#endregion

        #region Properties

		public IConnectionSerializer Entry
		{
			// Read from SecurityProviders on each access; nothing is cached here.
			get { return SecurityProviders.ActiveProvider; }
		}

		public IConnectionSerializer[] Entries
		{
			get { return SecurityProviders.AllProviders; }
		}
        
        public string Name 
        {
			get { return StringTable.ReadString(589551); }
        }

        #endregion
	}
}
