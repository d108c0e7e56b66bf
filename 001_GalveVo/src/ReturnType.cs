namespace GalveVo
{
    /// <summary>
    /// Values of SearchOption.returnType: a normal paged list, or single data on refresh.
    /// </summary>
    public static class ReturnType
    {
        public const int Normal_List = 0;
        public const int Single_data = 1;
    }
}
