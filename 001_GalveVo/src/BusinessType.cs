/*
 * Business kinds: info board list, info board detail, app, cloud request.
 */
namespace GalveVo
{
    public enum BusinessType
    {

        BusinessType_InfoBoardList,     /* 子信息板列表 */
        BusinessType_InfoBoardDetail,    /* 子信息板详情 */
        BusinessType_App,    /* 应用 */
        BusinessType_CloudRequest,    /* 云端请求 */

    }
}
