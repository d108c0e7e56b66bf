/*
 * Seven menu icon kinds, valued from zero in declaration order.
 */
namespace GalveVo
{
    public enum MenuIconType
    {
        MenuIconType_RoadTrench,
        MenuIconType_RoadStatus,
        MenuIconType_ParkSeduction,
        MenuIconType_BusPredication,
        MenuIconType_CarportLend,
        MenuIconType_PublicBicycle,
        MenuIconType_AdviceFeedback

    }
}
