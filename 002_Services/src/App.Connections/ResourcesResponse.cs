using System.Collections.Generic;

namespace App.Connections
{
	/// <summary>
	/// Answer of Password Manager Pro to the resources request (PmProClient.BuildResourcesRequest).
	/// </summary>
	public class ResourcesResponse : PMProResponse<List<ResourcesResponse.Resource>>
	{
		public class Resource
		{
			public string ResourceID { get; set; }

			public string ResourceName { get; set; }

			public string ResourceDescription { get; set; }
		}
	}
}
