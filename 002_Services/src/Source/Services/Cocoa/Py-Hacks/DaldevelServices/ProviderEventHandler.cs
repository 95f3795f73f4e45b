namespace App.Connections
{
	public delegate void ProviderEventHandler(ProviderEventArgs args);
}
