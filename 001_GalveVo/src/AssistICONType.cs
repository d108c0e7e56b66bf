/*
 * Helper icon kinds: user locate, layer switch, information refresh.
 */
namespace GalveVo
{
    public enum AssistIconType
    {
        AssistIconForUserLocate,      /* 用户定位 */
        AssistIconForMapLayer,      /* 图层切换 */
        AssistIconForDataRefresh        /* 信息刷新 */
    }
}
