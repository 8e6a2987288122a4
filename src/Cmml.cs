/*
 * Mirrors the element tree of a cmml forecast bulletin so XmlSerializer can read it into nested
 * objects. The root holds a head, whose product carries the validity start and end times, and a
 * data section, whose forecast lists meteocode-forecast entries. Each entry pairs its location
 * zones with one parameters block. That block holds cloud, precipitation,
 * probability-of-precipitation, wind, accumulation and temperature lists. Every leaf value,
 * including times and numeric limits, is kept as the raw text of its attribute or element, so
 * callers must parse it themselves.
 */
using System.Xml.Serialization;

namespace XmlToMeteo
{
	/// <summary>
	/// Deserialization fails unless the document's root element is named cmml.
	/// </summary>
	[XmlRootAttribute("cmml", IsNullable=false)]
	public class Cmml
	{
		/// <summary>
		/// Fields with no attribute bind to child elements of the same name, here head and data.
		/// </summary>
		public Head head;
		public Data data;

		public class Head
		{
			public Product product;

			public class Product
			{
				/// <summary>
				/// Kept as raw element text; no date parsing happens while deserializing.
				/// </summary>
				[XmlElementAttribute("valid-begin-time")]
				public string valid_begin_time;

				[XmlElementAttribute("valid-end-time")]
				public string valid_end_time;
			}
		}
		public class Data
		{
			public Forecast forecast;
	
			public class Forecast
			{
				/// <summary>
				/// XmlSerializer leaves a repeated element's array null when none of its items is
				/// present, whatever the initializer, so readers must check it.
				/// </summary>
				[XmlElementAttribute("meteocode-forecast")]
				public Meteocode_forecast[] meteocode_forecast = new Meteocode_forecast[0];
		
				/// <summary>
				/// Each meteocode-forecast element groups its own locations with a single
				/// parameters block.
				/// </summary>
				public class Meteocode_forecast
				{
					public Parameters parameters;

					/// <summary>
					/// Location elements sit directly under meteocode-forecast with no wrapper
					/// element, and each one becomes one array item in document order.
					/// </summary>
					[XmlElementAttribute("location")]
					public Location[] locations = new Location[0];

					public class Location
					{
						/// <summary>
						/// Code and name come from child elements, not attributes.
						/// </summary>
						[XmlElementAttribute("msc-zone-code")]
						public string code;
			
						[XmlElementAttribute("msc-zone-name")]
						public string name;
					}

					public class Parameters
					{
						[XmlElementAttribute("cloud-list")]
						public Cloud_list cloud_list;
		
						[XmlElementAttribute("precipitation-list")]
						public Precipitation_list precipitation_list;
		
						[XmlElementAttribute("probability-of-precipitation-list")]
						public Probability_of_precipitation_list probability_of_precipitation_list;
		
						[XmlElementAttribute("wind-list")]
						public Wind_list wind_list;
		
						/// <summary>
						/// Like the lists beside it, this stays null when the bulletin has no
						/// accum-list element.
						/// </summary>
						[XmlElementAttribute("accum-list")]
						public Accum_list accum_list = null;
		
						/// <summary>
						/// Unlike the other lists, temperature-list may repeat; the type attribute
						/// tells the occurrences apart.
						/// </summary>
						[XmlElementAttribute("temperature-list")]
						public Temperature_list[] temperature_list = new Temperature_list[0];
		
						public class Cloud_list
						{
							[XmlElementAttribute("cloud-cover")]
							public Cloud_cover[] cloud_cover = new Cloud_cover[0];
							public class Cloud_cover
							{
								/// <summary>
								/// The start and end attributes bound the period, and XmlText puts
								/// the element's own text into cloud_cover.
								/// </summary>
								[XmlAttributeAttribute("start")]
								public string start;
								[XmlAttributeAttribute("end")]
								public string end;
								[XmlTextAttribute]
								public string cloud_cover;
							}
						}
		
						public class Precipitation_list
						{
							[XmlElementAttribute("precipitation-event")]
							public Precipitation_event[] precipitation_event = new Precipitation_event[0];
							public class Precipitation_event
							{
								/// <summary>
								/// All the descriptive values of an event are attributes, and any
								/// free text inside the element goes to precipitation_event.
								/// </summary>
								[XmlAttributeAttribute("start")]
								public string start;
								[XmlAttributeAttribute("end")]
								public string end;
								[XmlAttributeAttribute("type")]
								public string type;
								[XmlAttributeAttribute("frequency")]
								public string frequency;
								[XmlAttributeAttribute("intensity")]
								public string intensity;
								[XmlAttributeAttribute("occurrence")]
								public string occurrence;
								[XmlTextAttribute]
								public string precipitation_event;
							}
						}
		
						public class Probability_of_precipitation_list
						{
							[XmlElementAttribute("probability-of-precipitation")]
							public Probability_of_precipitation[] probability_of_precipitation = new Probability_of_precipitation[0];
							public class Probability_of_precipitation
							{
								[XmlAttributeAttribute("start")]
								public string start;
								[XmlAttributeAttribute("end")]
								public string end;
								[XmlTextAttribute]
								public string probability_of_precipitation;
							}
						}
		
						public class Accum_list
						{
							[XmlElementAttribute("accum-amount")]
							public Accum_amount[] accum_amount = new Accum_amount[0];
							public class Accum_amount
							{
								[XmlAttributeAttribute("start")]
								public string start;
								[XmlAttributeAttribute("end")]
								public string end;
								[XmlAttributeAttribute("type")]
								public string type;
								/// <summary>
								/// Unlike start, end and type, the limits are child elements, so a
								/// missing one stays null.
								/// </summary>
								[XmlElementAttribute("lower-limit")]
								public string lower_limit;
								[XmlElementAttribute("upper-limit")]
								public string upper_limit;
							}
						}
		
						public class Temperature_list
						{
							[XmlAttributeAttribute("type")]
							public string type;
							[XmlElementAttribute("temperature-value")]
							public Temperature_value[] temperature_value = new Temperature_value[0];
							public class Temperature_value
							{
								[XmlAttributeAttribute("start")]
								public string start;
								[XmlAttributeAttribute("end")]
								public string end;
								[XmlAttributeAttribute("trend")]
								public string trend;
								[XmlElementAttribute("lower-limit")]
								public string lower_limit;
								[XmlElementAttribute("upper-limit")]
								public string upper_limit;
							}
						}
		
						public class Wind_list
						{
							[XmlElementAttribute("wind")]
							public Wind[] wind = new Wind[0];
							public class Wind
							{
								[XmlAttributeAttribute("start")]
								public string start;
								[XmlAttributeAttribute("end")]
								public string end;
								[XmlAttributeAttribute("direction")]
								public string direction;
								/// <summary>
								/// Wind speed and gust speed are class-typed, so each stays null
								/// when its element is absent.
								/// </summary>
								[XmlElementAttribute("wind-speed")]
								public Wind_speed wind_speed;
								[XmlElementAttribute("gust-speed")]
								public Gust_speed gust_speed;
			
								/// <summary>
								/// Wind_speed and Gust_speed have the same shape but are separate
								/// types, so code cannot handle them through one type.
								/// </summary>
								public class Wind_speed
								{
									[XmlElementAttribute("lower-limit")]
									public string lower_limit;
									[XmlElementAttribute("upper-limit")]
									public string upper_limit;
								}
								public class Gust_speed
								{
									[XmlElementAttribute("lower-limit")]
									public string lower_limit;
									[XmlElementAttribute("upper-limit")]
									public string upper_limit;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds no state; its only member is an empty public constructor.
	/// </summary>
	class DefaultHolder
	{
		public DefaultHolder()
		{
		}
	}
}
