namespace App.Connections
{
	/// <summary>
	/// The product's information and links (ProductInfoFacade).
	/// </summary>
	public interface IProductInfo
	{
	}
}
