namespace Belvarel.Blazor.Components
{
    /// <summary>
    /// Mostly date functions, but not only.
    /// </summary>
    public static class GlobalFunctions
    {
        /// <summary>
        /// Gets us first second of the day
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static DateTime GetStartOfDay(DateTime dateTime) => new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, 0);

        /// <summary>
        /// Gets us end of day
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static DateTime GetEndOfDay(DateTime dateTime) => GetStartOfDay(dateTime.AddDays(1));

        /// <summary>
        /// List of meters starts on this day.
        /// </summary>
        /// <returns></returns>
        public static DateTime GetOriginDay() => new DateTime(2020, 11, 17, 0, 0, 0, 0);
    }
}
