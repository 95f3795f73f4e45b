namespace App.Connections
{
	/// <summary>
	/// The JSON answer of the Password Manager Pro REST API: its operation, with the result ("Successful" or an
	/// error message) and the details the request asked for.
	/// </summary>
	public class PMProResponse<TDetails>
	{
		public OperationInfo Operation { get; set; }

		public class OperationInfo
		{
			public ResultInfo Result { get; set; }

			public TDetails Details { get; set; }
		}

		public class ResultInfo
		{
			public string Status { get; set; }

			public string Message { get; set; }
		}
	}
}
