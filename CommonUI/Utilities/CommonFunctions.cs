namespace CommonUI.Utilities
{
    public static class CommonFunctions
    {
        /// <summary>
        /// The host of the services the views talk to.
        /// </summary>
        public static string HostIP { get; set; }
    }
}
