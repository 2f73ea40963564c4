using System;
using System.IO;
using System.Linq;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Rules of the IndexServer wrapper library that no cmdlet test reaches: date, time-zone and time stamp conversion, keyword list XML.</summary>
	public class WrapperRulesTests
	{
		[Fact]
		public void IsoDatesConvertInEveryFormAndBack()
		{
			Assert.Equal(new DateTime(2024, 2, 29, 13, 45, 7), ELOTools.ConvertISODate("20240229134507"));
			Assert.Equal(new DateTime(2024, 2, 29, 13, 45, 0), ELOTools.ConvertISODate("202402291345"));
			Assert.Equal(new DateTime(2024, 2, 29), ELOTools.ConvertISODate("20240229"));
			Assert.Equal(DateTime.MinValue, ELOTools.ConvertISODate(""));
			Assert.Throws<FormatException>(() => ELOTools.ConvertISODate("29.02.2024"));
			Assert.Null(ELOTools.ConvertISODateNullable("29.02.2024"));
			Assert.Null(ELOTools.ConvertISODateNullable(null));
			Assert.Equal("20240229134507", ELOTools.GetISODate(new DateTime(2024, 2, 29, 13, 45, 7)));
		}

		[Fact]
		public void NumericDateCountsWholeMinutesSince18991230()
		{
			Assert.Equal(0, ELOTools.GetELODate(new DateTime(1899, 12, 30)));
			Assert.Equal(60 * 24 + 61, ELOTools.GetELODate(new DateTime(1899, 12, 31, 1, 1, 59)));
			Assert.Equal(-1, ELOTools.GetELODate(new DateTime(1899, 12, 29, 23, 59, 30)));
		}

		[Fact]
		public void TimeZonesBecomeOlsonIds()
		{
			var windowsZone = TimeZoneInfo.CreateCustomTimeZone("W. Europe Standard Time", TimeSpan.FromHours(1), "W. Europe", "W. Europe");
			Assert.Equal("Europe/Berlin", TimeZoneHelper.GetOlsonTimeZone(windowsZone));
			var ianaZone = TimeZoneInfo.CreateCustomTimeZone("America/New_York", TimeSpan.FromHours(-5), "New York", "New York");
			Assert.Equal("America/New_York", TimeZoneHelper.GetOlsonTimeZone(ianaZone));
			var unknownZone = TimeZoneInfo.CreateCustomTimeZone("Nowhere", TimeSpan.FromHours(3), "Nowhere", "Nowhere");
			Assert.Equal("Etc/GMT-3", TimeZoneHelper.GetOlsonTimeZone(unknownZone));
		}

		[Fact]
		public void TimestampsAreUtcAndRoundTrip()
		{
			var ts = new ELOTimestamp("2023.07.01.22.30.15");
			Assert.Equal(new DateTime(2023, 7, 1, 22, 30, 15, DateTimeKind.Utc).ToLocalTime(), ts.Date);
			Assert.Equal("2023.07.01.22.30.15", ts.ToString());
			Assert.Throws<FormatException>(() => new ELOTimestamp("20230701223015"));
			var now = ELOTimestamp.Now();
			Assert.True(Math.Abs((now.Date - DateTime.Now).TotalSeconds) < 5);
			Assert.Equal(now.ToString(), new ELOTimestamp(now.ToString()).ToString());
		}

		[Fact]
		public void KeywordListXmlRoundTripsTheTree()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			var list = new Keyword
			{
				id = "COLORS",
				children = new[]
				{
					new Keyword { id = ".00", text = "Red & \"dark\" <red>", raw = true },
					new Keyword { id = ".01", text = "Blue", enabled = false, children = new[] { new Keyword { id = ".0100", text = "Navy" } } }
				}
			};
			try
			{
				ELOKeywordXML.Export(file, list);
				Keyword back = ELOKeywordXML.Import(file);
				Assert.Equal("COLORS", back.id);
				Assert.Equal(2, back.children.Length);
				Assert.Equal("Red & \"dark\" <red>", back.children[0].text);
				Assert.True(back.children[0].raw);
				Assert.True(back.children[0].enabled);
				Assert.Null(back.children[0].children);
				Assert.False(back.children[1].enabled);
				Assert.Equal(".0100", back.children[1].children.Single().id);
				Assert.Equal("Navy", back.children[1].children.Single().text);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
