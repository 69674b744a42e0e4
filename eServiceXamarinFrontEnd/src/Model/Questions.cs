/*
 * Maps a list of named questions with answer options to JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace eServiceXamarinFrontEnd.Model
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Question{

		[JsonProperty("name")]
		public string name { get; set; }

		[JsonProperty("options")]
		public List<string> options { get; set; } 
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class Questions{

		/// <summary>
		/// Without a JsonProperty attribute under OptIn, customerId is neither read from nor
		/// written to JSON.
		/// </summary>
		public int customerId { get; set; } 

		[JsonProperty("questions")]
		public List<Question> questions { get; set; } 
	}
}
