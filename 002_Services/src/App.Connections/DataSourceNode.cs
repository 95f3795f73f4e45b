using System;

namespace App.Connections
{
	/// <summary>
	/// What identifies a data source: its ID and its name. Security providers and the parts of a data source
	/// (log, security, attachments) receive a data source under this type.
	/// </summary>
	[Serializable]
	public abstract class DataSourceNode
	{
		protected DataSourceNode()
		{
			ID = Guid.NewGuid();
		}

		/// <summary>
		/// Unique identifier of the data source, kept in the application settings.
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// Name of the data source, as the user typed it.
		/// </summary>
		public string Name { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(Name) ? ID.ToString() : Name;
		}
	}
}
