/*
 * Carries a review made of free text, a numeric rating, the customer id, and each question paired
 * with its chosen answer.
 */
using System.Collections.Generic;
namespace eServiceXamarinFrontEnd.Model
{
	public class ReviewOption{
		public string question{ get; set;}
		public string answer{ get; set;}
	}

	public class ReviewSubmit{
		public string Description {get;set;}
		public int Rating {get;set;}
		public string CustomerId{ get; set;}
		public List<ReviewOption> options{ get; set;}
	}
}
