using System.Xml.Serialization;

namespace XmlToMeteo
{
	[XmlRootAttribute("config", IsNullable=false)]
	public class Config 
	{
		/// <summary>
		/// Delay in milliseconds, and 0 when the element is absent from the settings file.
		/// </summary>
		[XmlElementAttribute] public int delaisDeFermetureDeConsoleMiliSec = 0;
		[XmlElementAttribute] public int AjouterLenomDeLaZoneDansLeTexte = 0;
		
		public class Zone 
		{
			[XmlElementAttribute] public string codeDeLaZone;
			[XmlElementAttribute] public string fichierTroisJours;
			[XmlElementAttribute] public string fichierApresTroisJours;
			[XmlElementAttribute] public string fichierDeSortieTexte;
			[XmlElementAttribute] public string fichierDeSortieCipra;
			[XmlElementAttribute] public string fichierDeSortieRIMpro;
			public string nomDeLaZone;
			/// <summary>
			/// Keeps "-991" when the element is absent. This is the same no-value marker that
			/// Table.Row uses for directionVal and the mouillure fields.
			/// </summary>
			[XmlElementAttribute] public string numeroDeStationRIMpro = "-991";
		} // public class Zone ...

		/// <summary>
		/// XmlSerializer leaves this null, whatever the initializer, when the settings file has no
		/// zone element, so readers must check it.
		/// </summary>
		[XmlElementAttribute("zone")] public Zone[] zones = new Zone[0];

	} // public class Config 

} // namespace XmlToMeteo
