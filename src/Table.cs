/*
 * Builds a table of forecast rows keyed by start time and supplies the time conversions that feed
 * it. Times travel as compact yyyyMMddHHmm strings. getRow also accepts the dashed
 * yyyy-MM-ddTHH:mm form and normalizes it before it finds or appends a Row in rowAL, and removeRow
 * builds on getRow. Helpers turn those strings into DateTime and back, shift them by an hour or to
 * local time, and subtract them in hours.
 */
using System;
using System.Collections;

namespace XmlToMeteo
{
	public class Table
	{
		/// <summary>
		/// Holds Row objects in insertion order, one per distinct debut, until sorted with
		/// Compareur.
		/// </summary>
		public ArrayList rowAL = new ArrayList();
		public string firstTemperature = null;

		/// <summary>
		/// Index 0 is blank so a month number from 1 to 12 indexes directly.
		/// </summary>
		public string[] CipraMonthOf = {"", "JANVIER", "FEVRIER", "MARS", "AVRIL", "MAI", "JUIN", "JUILLET", "AOUT", "SEPTEMBRE", "OCTOBRE", "NOVEMBRE", "DECEMBRE"};
		public string[] MonthOf = {"", "janvier", "février", "mars", "avril", "mai", "juin", "juillet", "aout", "septembre", "octobre", "novembre", "décembre"};
		/// <summary>
		/// Starts on Sunday, matching System.DayOfWeek numbering.
		/// </summary>
		public string[] DayOf = {"dimanche", "lundi", "mardi", "mercredi", "jeudi", "vendredi", "samedi"};
	
		public class Row
		{
			public string debut = "-";
			public string temperature = "-";
			public string temperatureRef = "-";
			public string quantity = "- ";
			public string pdp = "-";
			public string nuage_debut = "-";
			public string nuage_fin = "-";
			public double opacity = 0;
			public string vitesseVent = "-";
			public string direction = "- ";
			public int directionVal = -991;
			public string vit_raf = "-";
			public string tempPointRosee = "-";
			public string tempPointRoseeRef = "-";
			public string temperatureMin = "-";
			public string temperatureMax = "-";
			public double quantityByHrs = 0;
			public string nuage = "       -           ";
			public string avertissement = "-";
			public string humRelative = "-";
			public string quantityBy3Hrs = "-";
			public string temperatureBy3Hrs = "-";
			public string humRelativeBy3Hrs = "-";
			public string opacityBy3Hrs = "-";
			public string vitesseVentBy3Hrs = "-";
			public string pdpBy3Hrs = "-";
			public string mouillureQty = "-991";
			public string mouillureTime = "-991";
		}

		/// <summary>
		/// Character 10 picks the form: T means the dashed form, otherwise the compact form;
		/// seconds are ignored.
		/// </summary>
		public DateTime ConverteBulletinToSystemTime(string time)
		{
			int year, month, day, hour, min;

			if (time.Substring(10, 1) == "T")
			{
				year = Convert.ToInt32(time.Substring(0, 4));
				month = Convert.ToInt32(time.Substring(5, 2));
				day = Convert.ToInt32(time.Substring(8, 2));
				hour = Convert.ToInt32(time.Substring(11, 2));
				min = Convert.ToInt32(time.Substring(14, 2));
				return new DateTime(year, month, day, hour, min, 0, 0);
			}
			else
			{
				year = Convert.ToInt32(time.Substring(0, 4));
				month = Convert.ToInt32(time.Substring(4, 2));
				day = Convert.ToInt32(time.Substring(6, 2));
				hour = Convert.ToInt32(time.Substring(8, 2));
				min = Convert.ToInt32(time.Substring(10, 2));
				return new DateTime(year, month, day, hour, min, 0, 0);
			}
		}

		public string ConverteSystemToBulletinTime(string time)
		{
			return time.Substring(0, 4) +
				time.Substring(5, 2) +
				time.Substring(8, 2) +
				time.Substring(11, 2) +
				time.Substring(14, 2);
		}

		/// <summary>
		/// The padding keeps the result at 12 characters, so text comparison follows time order.
		/// </summary>
		public string ConverteSystemToBulletinTime(DateTime time)
		{
			return time.Year.ToString() +
			time.Month.ToString().PadLeft(2, '0') +
			time.Day.ToString().PadLeft(2, '0') +
			time.Hour.ToString().PadLeft(2, '0') +
			time.Minute.ToString().PadLeft(2, '0');
		}

		/// <summary>
		/// The int cast truncates, so times 90 minutes apart give 1.
		/// </summary>
		public int Difference(string a, string b)
		{
			DateTime aT = ConverteBulletinToSystemTime(a);
			DateTime bT = ConverteBulletinToSystemTime(b);
			return (int)(aT.Subtract(bT)).TotalHours;
		}

		/// <summary>
		/// A DateTime of unspecified kind is treated as UTC by ToLocalTime.
		/// </summary>
		public string ToLocal(string time)
		{
			DateTime aT = ConverteBulletinToSystemTime(time);
			aT = aT.ToLocalTime();

			return ConverteSystemToBulletinTime(aT);
		}

		public string Increment(string time)
		{
			DateTime aT = ConverteBulletinToSystemTime(time);
			aT = aT.AddHours(1);

			return ConverteSystemToBulletinTime(aT);
		}

		/// <summary>
		/// Because getRow appends missing times, an unknown time is added and then removed. With
		/// rows A, B, C, removing B returns C, and removing C returns B.
		/// </summary>
		public string removeRow(string aTime)
		{
			if (rowAL.Count > 0)
			{
				int r = getRow(aTime);
				rowAL.Remove(rowAL[r]);
				if (r >= rowAL.Count)
					r--;
				if (r < 0)
					return aTime;
				Row row = (Row)rowAL[r];
				return row.debut;
			}
			return aTime;
		}
		/// <summary>
		/// Never returns -1; a new row's index equals the previous count.
		/// </summary>
		public int getRow(string aTime)
		{
			string s;
			if (aTime.Substring(10, 1) == "T")
				s = aTime.Substring(0, 4) + 
					aTime.Substring(5, 2) + 
					aTime.Substring(8, 2) + 
					aTime.Substring(11, 2) + 
					aTime.Substring(14, 2);
			else
				s = aTime;
			int i;
			for (i = 0; i < rowAL.Count; i++)
			{
				Row row = (Row)rowAL[i];
				if (row.debut == s)
					return i;
			}
			Row r = new Row();	
			r.debut = s;
			rowAL.Add(r);
			return i;
		}

		public class Compareur : IComparer
		{
			
			/// <summary>
			/// A failed cast or a null x yields 0, ranking the two as equal.
			/// </summary>
			int IComparer.Compare(Object x, Object y) 
			{
				try
				{
					return(((Row)x).debut.CompareTo(((Row)y).debut));
				}
				catch
				{
					return 0;
				}
			}
		}
	}
}
