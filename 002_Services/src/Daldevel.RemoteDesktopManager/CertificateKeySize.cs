namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Key sizes offered for a new certificate.
	/// </summary>
	public enum CertificateKeySize
	{
		Size384,
		Size512,
		Size1024,
		Size2048,
		Size4096,
		Size8192,
		Size16384
	}
}
