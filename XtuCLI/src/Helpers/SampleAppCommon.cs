namespace XtuCLI.Helpers
{
    /// <summary>
    /// State shared by the window and its screen model.
    /// </summary>
    public static class SampleAppCommon
    {
        /// <summary>
        /// Set once monitoring has started; a benchmark run needs it.
        /// </summary>
        public static bool IsMonitorStarted { get; set; }
    }
}
