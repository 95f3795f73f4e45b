/*
 * Applies one database upgrade step, which is an SQL statement paired with the version it brings
 * the database to. Execute opens a fresh connection from the data source, runs the statement
 * (inside a transaction when AllowTransaction is set), then records VersionNumber on the same
 * connection or transaction. Failed attempts are logged and retried on a new connection until the
 * retry limit is passed, and then the exception propagates. With SkipExecute set, only the version
 * is recorded.
 */
namespace App.Connections
{
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	public class UpgradeScript
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool allowTransaction;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool skipExecute;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string statement;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool enabled;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string token;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int versionNumber;

		/// <summary>
		/// New scripts start enabled, while AllowTransaction, SkipExecute and Token keep their
		/// defaults until set.
		/// </summary>
		public UpgradeScript(string statement, int versionNumber)
		{
			this.Statement = statement;
			this.VersionNumber = versionNumber;
			this.Enabled = true;
		}

		public bool AllowTransaction
		{
			get
			{
				return this.allowTransaction;
			}
			set
			{
				this.allowTransaction = value;
			}
		}

		public bool SkipExecute
		{
			get
			{
				return this.skipExecute;
			}
			set
			{
				this.skipExecute = value;
			}
		}

		public string Statement
		{
			get
			{
				return this.statement;
			}
			private set
			{
				this.statement = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		public string Token
		{
			get
			{
				return this.token;
			}
			set
			{
				this.token = value;
			}
		}

		public int VersionNumber
		{
			get
			{
				return this.versionNumber;
			}
			private set
			{
				this.versionNumber = value;
			}
		}

		public void Execute(DatabaseDataSource dataSource)
		{
			if (dataSource == null)
			{
			}
			else
			{
				if (this.SkipExecute)
				{
					using (IDbConnection connection = dataSource.OpenConnection(-1, false))
					{
						connection.Open();
						dataSource.SetUpgradeDatabaseVersion(this.VersionNumber, connection);
					}
				}
				else
				{
					int attempt = 0;
					// Allows up to MaxUpgradeRetry + 1 attempts. With a limit of 2, attempts 1, 2
					// and 3 run, and the third failure leaves attempt at 3, above 2, so it
					// rethrows.
					while (attempt <= dataSource.MaxUpgradeRetry)
					{
						attempt++;
						using (IDbConnection connection = dataSource.OpenConnection(-1, false))
						{
						
							connection.Open();
							// Each occurrence of the string-table entry becomes the connected
							// database's name.
							string statement = this.Statement.Replace(StringTable.ReadString(82825), connection.Database).Trim();
							if (this.AllowTransaction)
							{
								IDbTransaction transaction = connection.BeginTransaction();
								try
								{
									// An empty statement still records the version.
									if (!String.IsNullOrEmpty(statement))
									{
										int nRet = dataSource.ExecuteScript(statement, transaction);
									}
									// Writing the version in the same transaction makes the
									// statement and the version commit or roll back together.
									dataSource.SetUpgradeDatabaseVersion(this.VersionNumber, transaction);
									transaction.Commit();
									return;
								}
								catch (Exception err)
								{
									// Rolling back first leaves the database unchanged for the
									// next attempt.
									DatabaseDataSource.RollbackQuietly(transaction);
									if (attempt > dataSource.MaxUpgradeRetry)
									{
										throw;
									}
									AppServices.ErrorLogger.LogError(err);
								}
							}
							else
							{
								try
								{
									if (!String.IsNullOrEmpty(statement))
									{
										int nRet = dataSource.ExecuteScript(statement, connection);
									}
									// Without a transaction, a failure at this step means the next
									// attempt runs the statement again.
									dataSource.SetUpgradeDatabaseVersion(this.VersionNumber, connection);
									return;
								}
								catch (Exception loop)
								{
									if (attempt > dataSource.MaxUpgradeRetry)
									{
										throw;
									}
									AppServices.ErrorLogger.Log(statement, Daldevel.RemoteDesktopManager.DebugLevel.Error);
									AppServices.ErrorLogger.LogError(loop);
								}
							}
						}
					
					}
				}
			}
		}
	}
}
