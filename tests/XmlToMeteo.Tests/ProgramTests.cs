/*
 * Checks the conversion of bulletins into output files, both end to end and in parts. Most tests
 * build a settings file through Run, call the program's start on it, then read back the text,
 * CIPRA and RIMpro files. Other tests call ReadBulletins or the table's time helpers directly.
 * Bulletins come from the exemple folder beside the test binary, with apres.xml always as the
 * after-three-days bulletin. Expected local hours are computed with the same Table conversion the
 * program uses, so they match its output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace XmlToMeteo
{
	public class ProgramTests
	{
		static string Exemple(string file)
		{
			return Path.Combine(AppContext.BaseDirectory, "exemple", file);
		}

		/// <summary>
		/// Writes a settings file with the given zones in a new temporary folder, runs the start on
		/// it and returns the folder, where each zone's files are named after its code.
		/// </summary>
		static string Run(int nom, params string[] zones)
		{
			// A fresh folder for each call keeps one run's output apart from another's.
			string dir = Directory.CreateTempSubdirectory().FullName;
			string xml = "<config><AjouterLenomDeLaZoneDansLeTexte>" + nom + "</AjouterLenomDeLaZoneDansLeTexte>";
			foreach (string zone in zones)
			{
				// Each zone string is a code and a three-day bulletin path separated by one space,
				// so the path must not contain a space.
				string[] z = zone.Split(' ');
				xml += "<zone><codeDeLaZone>" + z[0] + "</codeDeLaZone><fichierTroisJours>" + z[1] +
					"</fichierTroisJours><fichierApresTroisJours>" + Exemple("apres.xml") + "</fichierApresTroisJours>" +
					"<fichierDeSortieTexte>" + Path.Combine(dir, z[0] + ".txt") + "</fichierDeSortieTexte>" +
					"<fichierDeSortieCipra>" + Path.Combine(dir, z[0] + ".cipra") + "</fichierDeSortieCipra>" +
					"<fichierDeSortieRIMpro>" + Path.Combine(dir, z[0] + ".rimpro") + "</fichierDeSortieRIMpro>" +
					"<numeroDeStationRIMpro>7025</numeroDeStationRIMpro></zone>";
			}
			File.WriteAllText(Path.Combine(dir, "config.xml"), xml + "</config>");
			Program.Main(new string[] { Path.Combine(dir, "config.xml") });
			return dir;
		}

		static string[] Lines(string file)
		{
			// Reading as Latin-1 matches the byte check on the text file's header.
			return File.ReadAllLines(file, Encoding.Latin1);
		}

		/// <summary>
		/// Mirrors the program's own conversion from a row key to a local time, so expected days
		/// and hours line up with the written files.
		/// </summary>
		static DateTime Local(string key)
		{
			Table table = new Table();
			return table.ConverteBulletinToSystemTime(table.ToLocal(key));
		}

		[Fact]
		public void MainReportsFailingZonesAndRunsTheNextOne()
		{
			StringWriter console = new StringWriter();
			TextWriter old = Console.Out;
			Console.SetOut(console);
			// qc01 names a missing bulletin, so reading it throws. zz99 is in neither bulletin, so
			// Fill finds nothing and the zone-absent error is raised. qc02 must still succeed
			// after both failures.
			string dir = Run(1, "qc01 " + Exemple("absent.xml"), "zz99 " + Exemple("trois.xml"), "qc02 " + Exemple("trois.xml"));
			// A settings file with no zones must run through without throwing.
			Run(1);
			Console.SetOut(old);

			string[] output = console.ToString().Split(Environment.NewLine);
			Assert.Contains(output, l => l.StartsWith("qc01 : ") && l.Contains("absent.xml"));
			Assert.Contains(output, l => l.StartsWith("zz99 : "));
			Assert.Contains("qc02 Montérégie : 48 heures", output);
			// The failing zone writes nothing, because its read throws before the text output is
			// opened.
			Assert.False(File.Exists(Path.Combine(dir, "qc01.txt")));
			Assert.True(File.Exists(Path.Combine(dir, "qc02.txt")));
			Assert.True(File.Exists(Path.Combine(dir, "qc02.cipra")));
			Assert.True(File.Exists(Path.Combine(dir, "qc02.rimpro")));
		}

		[Fact]
		public void ReadBulletinsFillsTheHoursBetweenTheValidTimes()
		{
			Table table = new Table();
			Config.Zone zone = new Config.Zone();
			zone.codeDeLaZone = "qc01";
			zone.fichierTroisJours = Exemple("trois.xml");
			zone.fichierApresTroisJours = Exemple("apres.xml");
			Program.ReadBulletins(table, zone);

			Assert.Equal("Québec", zone.nomDeLaZone);
			// Rows before the three-day bulletin's valid begin, and from the other bulletin's
			// valid end onward, are removed, leaving 48 hours.
			Assert.Equal(48, table.rowAL.Count);
			Assert.Equal("201003051200", ((Table.Row)table.rowAL[0]).debut);
			Assert.Equal("201003071100", ((Table.Row)table.rowAL[47]).debut);
			Table.Row trois = (Table.Row)table.rowAL[table.getRow("201003051400")];
			// At this hour only the three-day bulletin gives values. nw is point 7, so 7 × 45
			// gives 315, and the humidity of 80 comes from the temperature and dew point.
			Assert.Equal(new object[] { "-1", "80", 315, 0.5 }, new object[] { trois.temperature, trois.humRelative, trois.directionVal, trois.quantityByHrs });
			Table.Row apres = (Table.Row)table.rowAL[table.getRow("201003070000")];
			Assert.Equal(new object[] { "2", "81", 180, 0.2 }, new object[] { apres.temperature, apres.humRelative, apres.directionVal, Math.Round(apres.quantityByHrs, 6) });
			// Both bulletins cover this hour, and the three-day one is filled last, so its -6
			// stands, and its w, point 6 × 45, gives 270.
			Table.Row both = (Table.Row)table.rowAL[table.getRow("201003060600")];
			Assert.Equal(new object[] { "-6", 270 }, new object[] { both.temperature, both.directionVal });
		}

		[Fact]
		public void ReadBulletinsSkipsAbsentAndEmptyLists()
		{
			string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "vide.xml");
			// The empty lists must be skipped without failing. With no valid begin time here, no
			// leading rows are trimmed, so the first row is apres.xml's first hour.
			File.WriteAllText(file, "<cmml><data><forecast><meteocode-forecast><location><msc-zone-code>qc01</msc-zone-code></location>" +
				"<parameters><precipitation-list/><temperature-list type=\"air\"/></parameters></meteocode-forecast></forecast></data></cmml>");
			Table table = new Table();
			Config.Zone zone = new Config.Zone();
			zone.codeDeLaZone = "qc01";
			zone.fichierTroisJours = file;
			zone.fichierApresTroisJours = Exemple("apres.xml");
			Program.ReadBulletins(table, zone);

			Assert.Equal("201003060600", ((Table.Row)table.rowAL[0]).debut);
			Assert.Equal("201003071100", ((Table.Row)table.rowAL[table.rowAL.Count - 1]).debut);
		}

		[Fact]
		public void TableTimeHelpers()
		{
			Table table = new Table();
			Assert.Equal(table.ConverteBulletinToSystemTime("201003051400"), table.ConverteBulletinToSystemTime("2010-03-05T14:00Z"));
			Assert.Equal("201003051400", table.ConverteSystemToBulletinTime("2010-03-05T14:00Z"));
			Assert.Equal("201004010000", table.Increment("201003312300"));
			// Difference counts whole hours, so 1.5 hours truncates to 1 one way and to -1 the
			// other.
			Assert.Equal(1, table.Difference("201003051530", "201003051400"));
			Assert.Equal(-1, table.Difference("201003051400", "201003051530"));

			foreach (string key in new string[] { "201003051200", "201003051300", "201003051400" })
				table.getRow(key);
			// Removing the first key returns the next one, removing the last key returns the one
			// before, and removing the only key left returns that key itself.
			Assert.Equal("201003051300", table.removeRow("201003051200"));
			Assert.Equal("201003051300", table.removeRow("201003051400"));
			Assert.Equal("201003051300", table.removeRow("201003051300"));
			Assert.Empty(table.rowAL);
		}

		[Fact]
		public void TexteHasTheZoneNameInLatin1AndAnHourLineUnderItsDay()
		{
			string dir = Run(1, "qc02 " + Exemple("trois.xml"));
			byte[] bytes = File.ReadAllBytes(Path.Combine(dir, "qc02.txt"));
			// Montérégie is ten Latin-1 bytes, so the first 11 bytes are the name followed by a
			// bare newline.
			Assert.Equal(Encoding.Latin1.GetBytes("Montérégie\n"), bytes.Take(11).ToArray());
			string[] lines = Lines(Path.Combine(dir, "qc02.txt"));
			DateTime t = Local("201003051400");
			Table table = new Table();
			int title = Array.IndexOf(lines, table.DayOf[(int)t.DayOfWeek] + " " + t.Day + " " + table.MonthOf[t.Month] + " 2010");
			Assert.True(title > 0);
			// The spacing reproduces the padding: cloud cover is padded to 8 then 19 characters,
			// and the amount 7 is padded to 2.
			Assert.Contains(t.Hour + "h -1°C (-3/1°C) 60%        8            nw 30 km/h rafales 50 km/h 7  mm 80% snow light", lines.Skip(title));

			dir = Run(0, "qc02 " + Exemple("trois.xml"));
			Assert.DoesNotContain("Montérégie", Lines(Path.Combine(dir, "qc02.txt")));
		}

		[Fact]
		public void CipraHasTheThreeHourValues()
		{
			string dir = Run(1, "qc01 " + Exemple("trois.xml"));
			string[] lines = Lines(Path.Combine(dir, "qc01.cipra"));
			Assert.StartsWith("Québec ", lines[0]);
			// In order, the fields are mean temperature, mean humidity, summed hourly amounts,
			// mean wind, mean cloud and the highest precipitation chance of the block.
			Assert.Contains(lines, l => l.Contains(" MARS 2010 ") && l.EndsWith("h -1 80 1.5 30 8 60"));
		}

		[Fact]
		public void RIMproHasTheStationAndTheLeafWetnessMarkers()
		{
			string dir = Run(1, "qc01 " + Exemple("trois.xml"));
			DateTime t = Local("201003051400");
			// Substring(5) drops the station 7025 and its separator. The two mouillure fields end
			// the line as -991.
			Assert.Contains(t.ToString("dd/MM/yyyy;HH", CultureInfo.InvariantCulture) + ":00;-1;80;0.5;30;315;-991;-991",
				Lines(Path.Combine(dir, "qc01.rimpro")).Select(l => l.Substring(5)));
			Assert.All(Lines(Path.Combine(dir, "qc01.rimpro")), l => Assert.StartsWith("7025;", l));
		}
	}
}
