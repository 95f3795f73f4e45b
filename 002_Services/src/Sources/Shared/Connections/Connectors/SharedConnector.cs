/*
 * Exports connection rows up to a timestamp to an XML file, or runs a database-side procedure with
 * that timestamp, through the parent database data source. Both paths return false while
 * OfflineManager.IsOnlineRequested is set or when the parent is not a DatabaseDataSource.
 */
using Daldevel.RemoteDesktopManager.Business;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

namespace App.Connections
{
  public class TimestampExportAction : DataSourceBase2
  {
    public TimestampExportAction()
    {
    }

    public override bool IsAvailable
    {
      get { return true; }
    }

    public override bool ExportToXml(TimestampArgs args, string strFileName)
    {
      if (OfflineManager.IsOnlineRequested)
      {
        return false;
      }
      var parent = Parent as DatabaseDataSource;
      if (parent == null)
        return false;

        using (var connectionForExport = parent.OpenConnection(-1, false))
        {
        connectionForExport.Open();
       // The timestamp is formatted in a fixed pattern with the invariant culture, so the
       // parameter text does not vary with the machine's culture settings.
       IDbDataParameter[] parameters = new IDbDataParameter[]{parent.CreateParameter("DateMax", args.Timestamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))};
       DataTable table = parent.ExecuteDataTable("Connection_SelectFrom2", parameters);
        // Writes the table returned by the stored procedure to the given path as XML.
        table.WriteXml(strFileName);
        
        return true;
        }
    }

    public override bool SaveToDatabase(TimestampArgs args)
    {
      if (OfflineManager.IsOnlineRequested)
      {
        return false;
      }

      var parent = Parent as DatabaseDataSource;
      if (parent == null)
        return false;

      using (var connectionForExport = parent.OpenConnection(-1, false))
      {
        connectionForExport.Open();
        IDbDataParameter[] parameters = new IDbDataParameter[]{parent.CreateParameter("DateMax", args.Timestamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))};
        // True is returned once the procedure call completes without an exception.
        int number = parent.ExecuteNonQuery("Connection_MergeSelect", parameters);
        return true;
      }
    }

  }
}
