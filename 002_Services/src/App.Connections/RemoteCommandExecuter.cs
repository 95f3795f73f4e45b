using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// Runs remote commands through a data source whose server runs them: builds the command's input, hands it to the
	/// server call, and reads the outcome back.
	/// </summary>
	public static class RemoteCommandExecuter
	{
		public static void ExecuteRemoteCommandBatch(RemoteCommandBatch batch, Func<RemoteCommandBatchInput, RemoteCommandBatchResult> run)
		{
			if (batch == null || run == null)
			{
				return;
			}

			ConnectionInfoEntity[] connections = batch.Connections ?? new ConnectionInfoEntity[0];
			var input = new RemoteCommandBatchInput
			{
				CommandID = batch.CommandID,
				Inputs = connections.Select(connection => CreateInput(connection, batch.InputData)).ToArray()
			};

			RemoteCommandBatchResult result = run(input);
			batch.Results = result == null || result.Results == null
				? connections.Select(connection => new RemoteCommandResult { ConnectionID = connection.ID, Success = false, ErrorMessage = "The server did not run the command." }).ToArray()
				: result.Results;
		}

		/// <summary>
		/// Runs one command on the host of an entry; the input and the output travel as XML. Gives the default value
		/// when the server did not run the command.
		/// </summary>
		public static TResult ExecuteRemoteCommand<TResult, TInput>(string commandID, ConnectionInfoEntity connection, TInput commandInput, Func<string, RemoteCommandInput, RemoteCommandResult> run)
		{
			if (run == null)
			{
				return default(TResult);
			}

			string data = commandInput == null ? null : Serializer.Serialize(commandInput);
			RemoteCommandResult result = run(commandID, CreateInput(connection, data));
			if (result == null)
			{
				return default(TResult);
			}

			if (!result.Success)
			{
				ConnectionLogHelper.LogError(string.Format("The remote command {0} failed: {1}", commandID, result.ErrorMessage));
				return default(TResult);
			}

			if (string.IsNullOrEmpty(result.Data))
			{
				return default(TResult);
			}

			object output = Serializer.Deserialize(result.Data, typeof(TResult));
			return output is TResult ? (TResult)output : default(TResult);
		}

		private static RemoteCommandInput CreateInput(ConnectionInfoEntity connection, string data)
		{
			var input = new RemoteCommandInput { Data = data };
			if (connection != null)
			{
				input.ConnectionID = connection.ID;
			}

			return input;
		}
	}
}
