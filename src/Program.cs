using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Meteocode_forecast = XmlToMeteo.Cmml.Data.Forecast.Meteocode_forecast;
using Parameters = XmlToMeteo.Cmml.Data.Forecast.Meteocode_forecast.Parameters;

namespace XmlToMeteo
{
	public class Program
	{
		static CultureInfo inv = CultureInfo.InvariantCulture;
		/// <summary>
		/// The eight wind points, 45 degrees apart from the north.
		/// </summary>
		static string[] Points = {"n", "ne", "e", "se", "s", "sw", "w", "nw"};

		/// <summary>
		/// Reads config.xml, or the settings file given as the first argument, and writes the three
		/// files of each zone. A zone that fails is reported and the next one still runs.
		/// </summary>
		public static void Main(string[] args)
		{
			Config config;
			using (StreamReader sr = new StreamReader(args.Length > 0 ? args[0] : "config.xml"))
				config = (Config)new XmlSerializer(typeof(Config)).Deserialize(sr);
			foreach (Config.Zone zone in config.zones ?? new Config.Zone[0])
			{
				try
				{
					Table table = new Table();
					ReadBulletins(table, zone);
					WriteTexte(table, zone, config.AjouterLenomDeLaZoneDansLeTexte == 1);
					WriteCipra(table, zone);
					WriteRIMpro(table, zone);
					Console.WriteLine(zone.codeDeLaZone + " " + zone.nomDeLaZone + " : " + table.rowAL.Count + " heures");
				}
				catch (Exception e)
				{
					Console.WriteLine(zone.codeDeLaZone + " : " + (e.InnerException ?? e).Message);
				}
			}
			Thread.Sleep(config.delaisDeFermetureDeConsoleMiliSec);
		}

		/// <summary>
		/// Fills the table from the zone's two bulletins, the three-day one last so that its values
		/// stand where both give an hour, and keeps the rows between the valid times.
		/// </summary>
		public static void ReadBulletins(Table table, Config.Zone zone)
		{
			Cmml apres = Read(zone.fichierApresTroisJours);
			Cmml trois = Read(zone.fichierTroisJours);
			bool found = Fill(table, zone, apres);
			if (!Fill(table, zone, trois) && !found)
				throw new Exception("zone absente des bulletins");
			table.rowAL.Sort(new Table.Compareur());

			string debut = trois.head?.product?.valid_begin_time;
			string fin = apres.head?.product?.valid_end_time;
			string key = table.rowAL.Count > 0 ? ((Table.Row)table.rowAL[0]).debut : null;
			while (debut != null && table.rowAL.Count > 0 && key.CompareTo(table.ConverteSystemToBulletinTime(debut)) < 0)
				key = table.removeRow(key);
			key = table.rowAL.Count > 0 ? ((Table.Row)table.rowAL[table.rowAL.Count - 1]).debut : null;
			while (fin != null && table.rowAL.Count > 0 && key.CompareTo(table.ConverteSystemToBulletinTime(fin)) >= 0)
				key = table.removeRow(key);

			ArrayList rows = table.rowAL;
			for (int i = 0; i < rows.Count; i++)
			{
				Table.Row row = (Table.Row)rows[i];
				if (row.temperature != "-" && row.tempPointRosee != "-")
				{
					double t = Num(row.temperature), td = Num(row.tempPointRosee);
					row.humRelative = Math.Round(100 * Math.Exp(17.625 * td / (243.04 + td)) / Math.Exp(17.625 * t / (243.04 + t))).ToString(inv);
				}
			}
			for (int i = 0; i < rows.Count; i++)
			{
				Table.Row row = (Table.Row)rows[i];
				if (Local(table, row).Hour % 3 != 0)
					continue;
				row.quantityBy3Hrs = By3Hrs(rows, i, r => Text(r.quantityByHrs), "somme");
				row.temperatureBy3Hrs = By3Hrs(rows, i, r => r.temperature, "moyenne");
				row.humRelativeBy3Hrs = By3Hrs(rows, i, r => r.humRelative, "moyenne");
				row.opacityBy3Hrs = By3Hrs(rows, i, r => Text(r.opacity), "moyenne");
				row.vitesseVentBy3Hrs = By3Hrs(rows, i, r => r.vitesseVent, "moyenne");
				row.pdpBy3Hrs = By3Hrs(rows, i, r => r.pdp, "max");
			}
		}

		static Cmml Read(string file)
		{
			using (StreamReader sr = new StreamReader(file))
				return (Cmml)new XmlSerializer(typeof(Cmml)).Deserialize(sr);
		}

		/// <summary>
		/// Fills the table from the bulletin's forecast for the zone, and tells whether it has one.
		/// An absent or empty list is null, and is skipped.
		/// </summary>
		static bool Fill(Table table, Config.Zone zone, Cmml cmml)
		{
			foreach (Meteocode_forecast mf in Items(cmml.data?.forecast?.meteocode_forecast))
				foreach (Meteocode_forecast.Location l in Items(mf.locations))
					if (l.code == zone.codeDeLaZone)
					{
						zone.nomDeLaZone = l.name;
						Fill(table, mf.parameters);
						return true;
					}
			return false;
		}

		static void Fill(Table table, Parameters p)
		{
			foreach (Parameters.Temperature_list tl in Items(p?.temperature_list))
				foreach (Parameters.Temperature_list.Temperature_value v in Items(tl.temperature_value))
					foreach (Table.Row row in Rows(table, v.start, v.end))
						if (tl.type == "air")
						{
							row.temperatureMin = v.lower_limit;
							row.temperatureMax = v.upper_limit;
							row.temperature = Text((Num(v.lower_limit) + Num(v.upper_limit)) / 2);
						}
						else if (tl.type == "dew-point")
							row.tempPointRosee = Text((Num(v.lower_limit) + Num(v.upper_limit)) / 2);
			foreach (Parameters.Probability_of_precipitation_list.Probability_of_precipitation v in Items(p?.probability_of_precipitation_list?.probability_of_precipitation))
				foreach (Table.Row row in Rows(table, v.start, v.end))
					row.pdp = v.probability_of_precipitation;
			foreach (Parameters.Cloud_list.Cloud_cover v in Items(p?.cloud_list?.cloud_cover))
				foreach (Table.Row row in Rows(table, v.start, v.end))
				{
					row.opacity = Num(v.cloud_cover);
					row.nuage = v.cloud_cover.PadLeft(8).PadRight(19);
				}
			foreach (Parameters.Precipitation_list.Precipitation_event v in Items(p?.precipitation_list?.precipitation_event))
				foreach (Table.Row row in Rows(table, v.start, v.end))
					row.avertissement = v.intensity == null ? v.type : v.type + " " + v.intensity;
			foreach (Parameters.Wind_list.Wind v in Items(p?.wind_list?.wind))
				foreach (Table.Row row in Rows(table, v.start, v.end))
				{
					int point = Array.IndexOf(Points, v.direction);
					row.direction = v.direction.PadRight(2);
					row.directionVal = point < 0 ? -991 : point * 45;
					if (v.wind_speed != null)
						row.vitesseVent = v.wind_speed.upper_limit;
					if (v.gust_speed != null)
						row.vit_raf = v.gust_speed.upper_limit;
				}
			foreach (Parameters.Accum_list.Accum_amount v in Items(p?.accum_list?.accum_amount))
				foreach (Table.Row row in Rows(table, v.start, v.end))
				{
					row.quantity = v.upper_limit.PadRight(2);
					row.quantityByHrs = Num(v.upper_limit) / Math.Max(1, table.Difference(v.end, v.start));
				}
		}

		static T[] Items<T>(T[] items)
		{
			return items ?? new T[0];
		}

		/// <summary>
		/// The rows of every hour from start up to, not including, end, or of start alone when end
		/// is start.
		/// </summary>
		static ArrayList Rows(Table table, string start, string end)
		{
			ArrayList rows = new ArrayList();
			string hour = table.ConverteSystemToBulletinTime(start);
			do
			{
				rows.Add(table.rowAL[table.getRow(hour)]);
				hour = table.Increment(hour);
			}
			while (table.Difference(end, hour) > 0);
			return rows;
		}

		/// <summary>
		/// The sum, mean or highest of the values that the row at i and the next two hold, and "-"
		/// when none of them holds one.
		/// </summary>
		static string By3Hrs(ArrayList rows, int i, Func<Table.Row, string> value, string how)
		{
			double sum = 0, max = double.MinValue;
			int n = 0;
			for (int j = i; j < i + 3 && j < rows.Count; j++)
			{
				string s = value((Table.Row)rows[j]);
				if (s == "-")
					continue;
				double d = Num(s);
				sum += d;
				max = Math.Max(max, d);
				n++;
			}
			if (n == 0)
				return "-";
			return Text(how == "somme" ? sum : how == "max" ? max : sum / n);
		}

		static double Num(string s)
		{
			return Double.Parse(s, inv);
		}

		static string Text(double d)
		{
			return Math.Round(d, 1).ToString(inv);
		}

		static DateTime Local(Table table, Table.Row row)
		{
			return table.ConverteBulletinToSystemTime(table.ToLocal(row.debut));
		}

		/// <summary>
		/// The French text forecast: the zone's name if asked, then a title for each local day and a
		/// line for each hour.
		/// </summary>
		public static void WriteTexte(Table table, Config.Zone zone, bool nom)
		{
			OutPut o = new OutPut();
			o.open(zone.fichierDeSortieTexte);
			if (nom)
				o.WriteLine(zone.nomDeLaZone);
			string jour = null;
			foreach (Table.Row r in table.rowAL)
			{
				DateTime t = Local(table, r);
				string titre = table.DayOf[(int)t.DayOfWeek] + " " + t.Day + " " + table.MonthOf[t.Month] + " " + t.Year;
				if (titre != jour)
					o.WriteLine(titre);
				jour = titre;
				o.WriteLine(t.Hour + "h " + r.temperature + "°C (" + r.temperatureMin + "/" + r.temperatureMax + "°C) " + r.pdp + "% " +
					r.nuage + " " + r.direction + " " + r.vitesseVent + " km/h rafales " + r.vit_raf + " km/h " + r.quantity + " mm " +
					r.humRelative + "% " + r.avertissement);
			}
			o.close();
		}

		/// <summary>
		/// The CIPRA file: the zone's name and first date, then a line for each 3-hour block.
		/// </summary>
		public static void WriteCipra(Table table, Config.Zone zone)
		{
			OutPut o = new OutPut();
			o.open(zone.fichierDeSortieCipra);
			o.WriteLine(zone.nomDeLaZone + " " + CipraDate(table, Local(table, (Table.Row)table.rowAL[0])));
			foreach (Table.Row r in table.rowAL)
			{
				DateTime t = Local(table, r);
				if (t.Hour % 3 == 0)
					o.WriteLine(CipraDate(table, t) + " " + t.Hour + "h " + r.temperatureBy3Hrs + " " + r.humRelativeBy3Hrs + " " +
						r.quantityBy3Hrs + " " + r.vitesseVentBy3Hrs + " " + r.opacityBy3Hrs + " " + r.pdpBy3Hrs);
			}
			o.close();
		}

		static string CipraDate(Table table, DateTime t)
		{
			return t.Day + " " + table.CipraMonthOf[t.Month] + " " + t.Year;
		}

		/// <summary>
		/// The RIMpro file: a line for each row, its fields separated by ";".
		/// </summary>
		public static void WriteRIMpro(Table table, Config.Zone zone)
		{
			OutPut o = new OutPut();
			o.open(zone.fichierDeSortieRIMpro);
			foreach (Table.Row r in table.rowAL)
			{
				DateTime t = Local(table, r);
				o.WriteLine(String.Join(";", zone.numeroDeStationRIMpro, t.ToString("dd/MM/yyyy", inv), t.ToString("HH", inv) + ":00",
					r.temperature, r.humRelative, Text(r.quantityByHrs), r.vitesseVent, r.directionVal.ToString(inv), r.mouillureQty, r.mouillureTime));
			}
			o.close();
		}
	}
}
