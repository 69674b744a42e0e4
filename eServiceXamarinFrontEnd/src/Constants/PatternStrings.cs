using System;
using System.IO;

namespace eServiceXamarinFrontEnd.Constants
{
	/// <summary>
	/// Shared constants: the back end's base URL, the e-mail pattern and the country and city
	/// lists of the registration forms.
	/// </summary>
	public static class PatternStrings
	{
		/// <summary>
		/// Base URL of the back end, without a trailing slash. The ESERVICE_PORT setting gives the
		/// port of the server on this machine.
		/// </summary>
		public static string resturl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("ESERVICE_PORT") ?? "5080");

		public static string emailregexpattern = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$";

		// Countries and Abbreviations are parallel: the code at an index is that country's.
		public static string[] Countries = {
			"Saudi Arabia", "United Arab Emirates", "Kuwait", "Bahrain", "Qatar", "Oman", "Egypt", "Jordan"
		};

		public static string[] Abbreviations = {
			"SA", "AE", "KW", "BH", "QA", "OM", "EG", "JO"
		};

		public static string[] cities = {
			"Abha", "Buraydah", "Dammam", "Dhahran", "Hail", "Jazan", "Jeddah", "Jubail", "Khobar",
			"Mecca", "Medina", "Najran", "Riyadh", "Tabuk", "Taif", "Yanbu"
		};

		public static byte[] ReadFully(Stream input)
		{
			using (var ms = new MemoryStream())
			{
				input.CopyTo(ms);
				return ms.ToArray();
			}
		}
	}
}
