namespace Utils.Wrappers
{
    public class SimplePlatformWrapper
    {
        public SimplePlatformWrapper()
        {
        }

        /// <summary>
        /// Runs the hook of the platform the game is built for.
        /// </summary>
        public void Process()
        {
#if UNITY_EDITOR
            EditorProcessCast();
#elif UNITY_IOS
            IOS_ProcessCast();
#elif UNITY_ANDROID
            Android_ProcessCast();
#else
            PC_ProcessCast();
#endif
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
