namespace Utils.Wrappers
{
    public class SimplePlatformWrapper
    {
        public SimplePlatformWrapper()
        {
        }

        /// <summary>
        /// This file lives under Plugins/Android, so Process always runs the Android hook. The
        /// other hooks are not called from here.
        /// </summary>
        public void Process()
        {
            Android_ProcessCast();
        }

        #region Platform Specific Code
        protected virtual void IOS_ProcessCast()
        {
        }

        protected virtual void Android_ProcessCast()
        {
        }

        protected virtual void PC_ProcessCast()
        {
        }

        protected virtual void EditorProcessCast()
        {
        }
        #endregion
    }
}
