namespace App.Connections
{
	/// <summary>
	/// An object that completes itself after the XML serializer has read it.
	/// </summary>
	public interface IPostDeserializeHandler
	{
		void OnDeserialized();
	}
}
