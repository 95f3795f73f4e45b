using System;
using System.IO;
using System.Text;
using Daldevel.Utils.CommandLine;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The rules the typed commands rest on: the string table's layout and the switch syntax.
	/// </summary>
	public class RulesTests
	{
		[Fact]
		public void StringTablePlacesEachStringAtItsOffsetWithItsLength()
		{
			string longText = new string('x', 70);
			byte[] table = Decode("0\tab\\tc\n10\t" + longText + "\n");

			Assert.Equal(8, table[0]);
			Assert.Equal("ab\tc", Encoding.Unicode.GetString(table, 1, 8));
			Assert.Equal(0x80, table[10]);
			Assert.Equal(140, table[11]);
			Assert.Equal(longText, Encoding.Unicode.GetString(table, 12, 140));
		}

		[Fact]
		public void StringTableRefusesAStringThatRunsPastTheNextOffset()
		{
			Assert.Throws<InvalidDataException>(() => Decode("0\tfour\n8\tnext\n"));
		}

		[Fact]
		public void SwitchValuesFollowAColonAnEqualSignOrComeNext()
		{
			CommandLineManager commandLine = CommandLineHandler.CommandLine;

			Assert.True(commandLine.Process(new[] { "/Host", "server.example.com", "-port=3389", "/UserName:ops" }));

			Assert.Equal("server.example.com", ((ValueCommandLineOption)commandLine.GetCommandLineOptionBySwitch("host")).Values[0]);
			Assert.Equal("3389", ((ValueCommandLineOption)commandLine.GetCommandLineOptionBySwitch("Port")).Values[0]);
			Assert.Equal("ops", ((ValueCommandLineOption)commandLine.GetCommandLineOptionBySwitch("UserName")).Values[0]);
		}

		private static byte[] Decode(string text)
		{
			using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
			{
				return ResourceDecoder.Decode(97L, stream);
			}
		}
	}
}
