/*
 * Three search kinds, valued zero to two in declaration order.
 */
namespace GalveVo
{
    public enum SearchType
    {
        SearchType_Road,
        SearchType_Market,
        SearchType_Hybrid
    }
}
