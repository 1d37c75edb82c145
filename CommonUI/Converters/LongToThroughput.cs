namespace CommonUI.Converters
{
    public static class LongToThroughput
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Readable text for a number of bytes: 1536 with a kilo of 1024 gives "1.5 KB", or
        /// "1.5 KB/s" for a rate.
        /// </summary>
        public static string Convert(long value, bool isRate, int kilo)
        {
            double size = value;
            int unit = 0;
            while (System.Math.Abs(size) >= kilo && unit < Units.Length - 1)
            {
                size /= kilo;
                unit++;
            }
            return string.Format("{0:0.##} {1}{2}", size, Units[unit], isRate ? "/s" : string.Empty);
        }
    }
}
