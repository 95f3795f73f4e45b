/*
 * Adapts the static CountryRegistry to ITextSource without keeping state: SharedValue is the
 * registry's country list, Translate maps a name to its code and Normalize maps a code to its
 * name.
 */
using System.Web.Services;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using System.Windows.Forms;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
  public class TextCatalogFacade : ITextSource, INamed
  {
    public ItemList<CountryEntry> SharedValue
    {
      get { return CountryRegistry.Countries; }
    }

    public string LookupText
    {
      get { return StringTable.ReadString(77589); }
    }

    public string Translate(string name)
    {
      return CountryRegistry.GetCodeByName(name);
    }

    public string Normalize(string code)
    {
      return CountryRegistry.GetNameByCode(code);
    }
  }
}
