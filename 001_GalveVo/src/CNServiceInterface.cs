/*
 * Platform operations reached through DependencyService: hide the keyboard, navigate to a parking
 * or lent spot, send feedback, and query lent spots and arriving buses.
 */
using System.Threading.Tasks;
using GalveVo.Models;

namespace GalveVo
{
    public interface CNServiceInterface
    {
        void HideSystemKeyBoard ();

        void NaviToCarPaking (CarParkingInfo park);

        void SubmitFeedback (FeedbackItem item);

        void NavitoSpotLend (SpotsLendInfo spot);

        Task<LendSpotsResult> GetLendSpotsResult ();

        Task<ArriveBusInfo> QueryArriveBusInfo (string lineName, string lineID, string stopid, bool direction);


    }
}
