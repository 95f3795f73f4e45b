using System.Text;

namespace App.Connections
{
	/// <summary>
	/// SQL scripts of the MySQL schema (SchemaExporter), as UTF-8 bytes.
	/// </summary>
	public static class Tables
	{
		/// <summary>
		/// Creates the tables of the current schema (upgrade step 122) in the database {0}.
		/// </summary>
		public static byte[] database
		{
			get
			{
				return Encoding.UTF8.GetBytes(
					"CREATE DATABASE IF NOT EXISTS `{0}`; USE `{0}`;" +
					" CREATE TABLE IF NOT EXISTS Version (VersionNumber INT NOT NULL, TIMESTAMP TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP);" +
					" INSERT INTO Version (VersionNumber) VALUES (122);" +
					" CREATE TABLE IF NOT EXISTS Connection (ID CHAR(36) NOT NULL PRIMARY KEY, data LONGTEXT, status INT NOT NULL DEFAULT 0, SecurityGroup CHAR(36), name VARCHAR(255)," +
					" connectionType INT, connectionSubType VARCHAR(255), groupName VARCHAR(255), internet VARCHAR(255), CreationDate DATETIME, LastModified DATETIME," +
					" created_by VARCHAR(255), modified_by VARCHAR(255), created_from VARCHAR(255), modified_from VARCHAR(255), passwordHash VARCHAR(255)," +
					" repositoryInfoID CHAR(36), privateNote LONGTEXT, privateNoteHash VARCHAR(255));" +
					" CREATE TABLE IF NOT EXISTS History (Date DATETIME, ID VARCHAR(255), LastModified VARCHAR(255), GroupName VARCHAR(255), Internet VARCHAR(255));" +
					" CREATE TABLE IF NOT EXISTS Attach (ID CHAR(36) NOT NULL PRIMARY KEY, ConnectionID CHAR(36), Data LONGTEXT, CreationDate DATETIME, CreatedBy VARCHAR(255)," +
					" Content LONGBLOB, Size INT, Flags INT, GroupName VARCHAR(255), SecurityGroup CHAR(36), IsPrivate TINYINT(1), HistoryID CHAR(36), PrivateSubType VARCHAR(255));" +
					" CREATE TABLE IF NOT EXISTS Todo (ID CHAR(36) NOT NULL PRIMARY KEY, ConnectionID CHAR(36), CreationTime DATETIME, DueDate DATETIME, Name VARCHAR(255), Priority INT," +
					" Description LONGTEXT, CreatedBy VARCHAR(255), ModifiedBy VARCHAR(255), UpdateTime DATETIME, OwnerID CHAR(36), Active TINYINT(1) NOT NULL DEFAULT 1);" +
					" CREATE TABLE IF NOT EXISTS TodoUser (ID CHAR(36) NOT NULL PRIMARY KEY, TodoID CHAR(36), ConnID CHAR(36), UserInfoID CHAR(36), Comment LONGTEXT, Status INT," +
					" CreationTime DATETIME, UpdateTime DATETIME);" +
					" CREATE OR REPLACE VIEW TodoList AS SELECT Todo.*, TodoUser.ID AS TodoUsersID, TodoUser.TodoID AS TodoUsersTodoID, TodoUser.ConnID AS TodoUsersConnectionID, TodoUser.UserInfoID AS TodoUsersUserInfoID, TodoUser.Comment AS TodoUsersComment, TodoUser.Status AS TodoUsersStatus, TodoUser.CreationTime AS TodoUsersCreationTime, TodoUser.UpdateTime AS TodoUsersUpdateTime FROM Todo LEFT JOIN TodoUser ON TodoUser.TodoID = Todo.ID;" +
					" CREATE TABLE IF NOT EXISTS RepositoryInfo (ID CHAR(36) NOT NULL PRIMARY KEY, Name VARCHAR(255), nextConnectionID INT);" +
					" CREATE TABLE IF NOT EXISTS ConnectionSettings (ID VARCHAR(64) PRIMARY KEY, Value LONGTEXT, Type INT, SecurityGroupID CHAR(36), ConnectionType CHAR(36) DEFAULT (UUID())," +
					" UType CHAR(36), Settings LONGTEXT AS (Value) VIRTUAL);");
			}
		}

		/// <summary>
		/// 1 when the database @database holds the schema.
		/// </summary>
		public static byte[] checkforZenmebex
		{
			get { return Encoding.UTF8.GetBytes("SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = @database AND TABLE_NAME = 'Connection'"); }
		}

		public static byte[] testConnection
		{
			get { return Encoding.UTF8.GetBytes("SELECT 1"); }
		}

		/// <summary>
		/// The schema of the current database in seven result sets: the server, columns, triggers, procedures,
		/// functions, constraints and the columns of the keys.
		/// </summary>
		public static byte[] tableSchema
		{
			get
			{
				return Encoding.UTF8.GetBytes(
					"SELECT (SELECT MAX(VersionNumber) FROM Version) AS Id, DATABASE() AS Connection, VERSION() AS Version;" +
					" SELECT TABLE_NAME AS `Table`, COLUMN_NAME AS Name, COLUMN_DEFAULT AS `Default`, IS_NULLABLE AS Nullable, DATA_TYPE AS Type," +
					" CAST(CHARACTER_MAXIMUM_LENGTH AS SIGNED) AS Length FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE();" +
					" SELECT EVENT_OBJECT_TABLE AS `Table`, TRIGGER_NAME AS Name, ACTION_TIMING AS Timing, EVENT_MANIPULATION AS Event, ACTION_ORIENTATION AS Orientation," +
					" ACTION_STATEMENT AS Code FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = DATABASE();" +
					" SELECT ROUTINE_NAME AS Name, ROUTINE_TYPE AS Type, DATA_TYPE AS DataType, ROUTINE_DEFINITION AS Code FROM information_schema.ROUTINES" +
					" WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE';" +
					" SELECT ROUTINE_NAME AS Name, ROUTINE_DEFINITION AS Code FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'FUNCTION';" +
					" SELECT TABLE_NAME AS `Table`, CONSTRAINT_NAME AS Name, CONSTRAINT_TYPE AS Type FROM information_schema.TABLE_CONSTRAINTS WHERE TABLE_SCHEMA = DATABASE();" +
					" SELECT TABLE_NAME AS `Table`, CONSTRAINT_NAME AS Name, COLUMN_NAME AS `Column`, CAST(ORDINAL_POSITION AS SIGNED) AS ORDINAL_POSITION," +
					" REFERENCED_TABLE_NAME AS ReferencedTable, REFERENCED_COLUMN_NAME AS ReferencedColumn FROM information_schema.KEY_COLUMN_USAGE WHERE TABLE_SCHEMA = DATABASE();");
			}
		}
	}
}
