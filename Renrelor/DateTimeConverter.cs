using System;
using System.Globalization;

namespace Renrelor
{
    public static class DateTimeConverter
    {
        /// <summary>
        /// Chart label text for a time, in the current culture's general form, which DateTime.Parse
        /// reads back; empty for no time.
        /// </summary>
        public static string Convert(DateTime? time)
        {
            return time.HasValue ? time.Value.ToString("G", CultureInfo.CurrentCulture) : string.Empty;
        }
    }
}
