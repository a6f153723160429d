namespace Bravevia.Laser.CommonControls
{
    /// <summary>
    /// 本地化操作工具类
    /// </summary>
    public static class Localizer
    {
        /// <summary>
        /// 获取本地化文本的委托
        /// </summary>
        /// <param name="key">本地化文本的键</param>
        /// <param name="value">若本地化文本的键无法匹配时就使用该默认值</param>
        /// <returns>本地化后的文本</returns>
        public delegate string LSHandle(string key, string value);

        /// <summary>
        /// 存储获取本地化文本的委托
        /// </summary>
        public static LSHandle LocalLS;

        /// <summary>
        /// 获取本地化文本
        /// </summary>
        /// <param name="key">本地化文本的键</param>
        /// <param name="value">若本地化文本的键无法匹配时就使用该默认值</param>
        /// <returns></returns>
        public static string LS(string key, string value)
        {
            // SetLS must be called before the first lookup. With no delegate set, this call throws
            // NullReferenceException.
            return LocalLS(key, value);
        }

        /// <summary>
        /// 设置本地操作的委托
        /// </summary>
        /// <param name="lSHandle"></param>
        public static void SetLS(LSHandle lSHandle)
        {
            // Replaces any earlier delegate; later lookups use the new one.
            LocalLS = lSHandle;
        }
    }
}
