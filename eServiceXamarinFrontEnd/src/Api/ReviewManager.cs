/*
 * Passes review submissions through to an injected IRestService and returns its task unawaited;
 * setToken writes straight onto that service, so it applies to every holder of the same instance.
 */
using eServiceXamarinFrontEnd.Model;
using System.Threading.Tasks;

namespace eServiceXamarinFrontEnd.Api
{
    public class ReviewManager
    {
        IRestService restService;

        /// <summary>
        /// The service is stored without a null check, so a null service fails only at the first
        /// call.
        /// </summary>
        public ReviewManager(IRestService service)
        {
            restService = service;
        }

        public void setToken(string token)
        {
            restService.token = token;
        }

        /// <summary>
        /// To submit review.
        /// </summary>
        /// <param name="review">ReviewSubmit object</param>
        /// <returns>ReviewSubmitResponse</returns>
        public Task<ReviewSubmitResponse> FeedbackSubmit(ReviewSubmit review)
        {
            return restService.ReviewSubmitRequest(review);
        }
    }
}
