namespace FingerClient.Properties
{
    /// <summary>
    /// 强类型资源类：按钮图片
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("FingerClient.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap quit
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("quit"); }
        }

        internal static global::System.Drawing.Bitmap dl21
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("dl21"); }
        }
    }
}
