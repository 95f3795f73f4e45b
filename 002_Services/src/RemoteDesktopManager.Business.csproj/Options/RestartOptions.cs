using System;
using System.Xml.Serialization;
using App.Connections;
namespace Daldevel.RemoteDesktopManager.Business.Options
{
	/// <summary>
	/// Options used when the application restarts
	/// </summary>

	[Serializable]
	[XmlSerializerAssembly("Services.XmlSerializers")]
	public class RestartOptions
	{

		public RestartOptions()
		{
			// Each instance copies the configured location at construction time.
			DataSourceLocation = AppConfig.ActionQueueSettings.DataSourceLocation;
		}

        /// <summary>
        /// Get Restart option (Note: This instance doesn't link to any instance)
        /// </summary>
        public static RestartOptions Current
        {
            get
            {
                // A new instance is built on every read, so changes made to it are not kept
                // between reads.
                return new RestartOptions();
            }
        }

        public RemoteDesktopManager.DataSourceLocation DataSourceLocation { get; set; }

		/// <summary>
		/// Gets the serialized form of the options
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
            return Serializer.SerializeToXml(this);
		}
	}
}
