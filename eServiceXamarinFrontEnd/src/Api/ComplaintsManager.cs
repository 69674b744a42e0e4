using System.Collections.Generic;
using System.Threading.Tasks;
using eServiceXamarinFrontEnd.Model;

namespace eServiceXamarinFrontEnd.Api
{
    /// <summary>
    /// Complaint operations forwarded unchanged to IRestService. There is no local validation or
    /// error handling, so faults arrive through the returned Task.
    /// </summary>
    public class ComplaintsManager
    {
		/// <summary>
		/// Set only by the constructor from the instance passed in, which may be shared with other
		/// managers.
		/// </summary>
		IRestService restService;

		public ComplaintsManager (IRestService service) {
			restService = service;
		}

		/// <summary>
		/// Changes the token on the shared service, so every manager that holds the same instance
		/// is affected.
		/// </summary>
		public void setToken(string token) {
			restService.token = token;
		}

        /// <summary>
        /// To create a complaint/
        /// </summary>
        /// <param name="complaint">CreateComplaintRequest object to create a complaint.</param>
        /// <returns>ComplaintModel object.</returns>
		public Task<ComplaintModel> CreateComplaint(CreateComplaintRequest complaint)
		{
			return restService.CreateComplaint(complaint);
		}

        /// <summary>
        /// Get complaint list
        /// </summary>
        /// <returns>List of complaints.</returns>
		public Task<List<ComplaintModel>> GetComplaintList()
		{
			return restService.GetComplaintList();
		}

        /// <summary>
        /// Get complaint tracker status.
        /// </summary>
        /// <param name="complaintID">Complaint ID</param>
        /// <returns>ComplaintTrackerResponse</returns>
        public Task<List<ComplaintTrackerResponse>> GetComplaintTrackerStatus(string complaintID)
        {
            // The id is a string here, while GetComplaintSubCategoryList takes an int id.
            return restService.getComplaintTrackerStatus(complaintID);
        }

        /// <summary>
        /// To get complaint category list.
        /// </summary>
        /// <returns>List of complaint categories.</returns>
		public Task<List<ComplaintCategory>> GetComplaintCategoryList()
		{
			return restService.GetComplaintCategoryList();
		}

        /// <summary>
        /// To get sub categories for a particular complaint type.
        /// </summary>
        /// <returns>List of complaint sub categories.</returns>
        public Task<List<ComplaintCategory>> GetComplaintSubCategoryList(int id)
		{
			// Expects a category id from GetComplaintCategoryList.
			return restService.GetComplaintSubCategoryList(id);
		}

        /// <summary>
        /// To escalate a complaint
        /// </summary>
        /// <param name="complaint">EscalateComplaintRequest object to escalate a complaint.</param>
        /// <returns>EscalateComplaintResponse</returns>
        public Task<EscalateComplaintResponse> EscalateComplaint(EscalateComplaintRequest complaint)
        {
            return restService.EscalateComplaint(complaint);
        }

        /// <summary>
        /// Forwards the reopen request unchanged and returns the service's response.
        /// </summary>
        public Task<ReOpenComplaintResponse> ReOpenComplaint(ReOpenComplaintRequest complaint)
        {
            return restService.ReOpenComplaint(complaint);
        }
    }
}
