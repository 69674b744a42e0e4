/*
 * Holds a stored review with its id, complaint, rating and question-answer options. Unlike
 * ReviewSubmit, its fields are camel-cased and createdDate is an int.
 */
using System.Collections.Generic;

namespace eServiceXamarinFrontEnd.Model
{
	public class ReviewOptionResponse{
		public string reviewOptionId{ get; set; }
		public string reviewId{ get; set; }
		public string question{ get; set; }
		public string answer{ get; set; }
	}

	public class ReviewSubmitResponse{
		public string reviewId{ get; set; }
		public string customerId{ get; set; }
		public int complaintId { get; set; }
		public string description{ get; set; }
		public string session_access_token{get;set;}
		public int createdDate{get;set;}
		public int rating{get;set;}
		public List<ReviewOptionResponse> options{ get; set; }
	}
}
