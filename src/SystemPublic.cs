namespace FingerClient
{
    /// <summary>
    /// 系统公共信息
    /// </summary>
    public static class SystemPublic
    {
        /// <summary>
        /// 公司ID，0为尚未设置
        /// </summary>
        public static int UserID;
        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CorpName;
    }
}
