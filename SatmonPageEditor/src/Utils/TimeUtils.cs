/*
 * Formats and parses timestamps and durations as text. Dates use year/day-of-year/time or
 * year/month/day/time, and durations use days/time. FormatDateTime and FormatTimeSpan keep
 * milliseconds, and the two TryParse overloads read them back through tolerant regular expressions
 * that accept spaces and make seconds and milliseconds optional. TimeSpanToString and
 * TryParseTimeSpan are a separate, stricter pair for the days/hh:mm:ss form without milliseconds.
 */
using System;
using System.Text.RegularExpressions;

namespace SatmonPageEditor.Utils
{
    /// <summary>
    /// Class that deals with <see cref="DateTime"/> and 
    /// <see cref="TimeSpan"/> parsing and conversion.
    /// </summary>
    public static class TimeUtils
    {
        /// <summary>
        /// Converts a date-time to a string in format: 
        /// YYYY/DOY/hh:mm:ss.mss
        /// </summary>
        public static string FormatDateTime(DateTime src)
        {
            // Day 32 at 10:05:07.089 renders as "…/032/10:05:07.089"; the year is padded to four
            // digits.
            return string.Format("{0:0000}/{1:000}/{2:00}:{3:00}:{4:00}.{5:000}",
                src.Year, src.DayOfYear, src.Hour, src.Minute, src.Second, src.Millisecond);
        }

        /// <summary>
        /// Converts a <see cref="TimeSpan"/> to a string in format:
        /// D/hh:mm:ss.mss
        /// </summary>
        public static string FormatTimeSpan(TimeSpan src)
        {
            // One day, 2 h, 3 min, 4 s, 5 ms gives "001/02:03:04.005"; more than 999 days simply
            // prints more digits.
            return string.Format("{0:000}/{1:00}:{2:00}:{3:00}.{4:000}",
                src.Days, src.Hours, src.Minutes, src.Seconds, src.Milliseconds);
        }

        /// <summary>
        /// Parses a string in first format as specified in <see
        /// cref="FormatDateTime"/>; YYYY/DOY/hh:mm:ss.mss
        /// </summary>
        public static bool TryParse(string src, out DateTime result)
        {
            result = DateTime.MinValue;

            // The day-of-year form is tried first, and the year/month/day form only if it fails.
            Match m = DateDOYRegex.Match(src);
                            
            if (m.Success)
            {
                int y = int.Parse(m.Groups["Year"].Value);
                int doy = int.Parse(m.Groups["Doy"].Value);
                int hour = int.Parse(m.Groups["Hour"].Value);
                int min = int.Parse(m.Groups["Minute"].Value);
                int sec = m.Groups["Second"].Success ? int.Parse(m.Groups["Second"].Value) : 0;
                int ms = m.Groups["MS"].Success ? int.Parse(m.Groups["MS"].Value) : 0;
                DateTime dt = new DateTime(y, 1, 1, hour, min, sec, ms);
                // The day of year is added to January 1, so doy 1 stays on January 1 and doy 32
                // lands on February 1.
                result = dt.AddDays(doy-1);
                return true;
            }
                
            m = DateMDRegex.Match(src);
            
            if (!m.Success)
            {
                return false;
            }
            
            int year = int.Parse(m.Groups["Year"].Value);
            int month = int.Parse(m.Groups["Month"].Value);
            int day = int.Parse(m.Groups["Day"].Value);        
            int h = int.Parse(m.Groups["Hour"].Value);           
            int mn = int.Parse(m.Groups["Minute"].Value);
            int s = m.Groups["Second"].Success ? int.Parse(m.Groups["Second"].Value) : 0;
            int milis = m.Groups["MS"].Success ? int.Parse(m.Groups["MS"].Value) : 0;
            result = new DateTime(year, month, day, h, mn, s, milis);
            return true;
        }

        /// <summary>
        /// Parses a string in second format as specified in <see
        /// cref="FormatTimeSpan"/>; D/hh:mm:ss.mss
        /// </summary>
        public static bool TryParse(string src, out TimeSpan result)
        {
            result = TimeSpan.Zero;

            var m = DayHMSRegex.Match(src);
            
            if (!m.Success)
            {
                return false;
            }

            // Days are optional and may be separated by '/' or '.', so "2/03:04" and "03:04" both
            // parse, to 2 days 3 h 4 min and 3 h 4 min.
            int days = m.Groups["Days"].Success ? int.Parse(m.Groups["Days"].Value) : 0;
            int hour = int.Parse(m.Groups["Hour"].Value);
            int min = int.Parse(m.Groups["Minute"].Value);
            int sec = m.Groups["Second"].Success ? int.Parse(m.Groups["Second"].Value) : 0;
            int ms = m.Groups["MS"].Success ? int.Parse(m.Groups["MS"].Value) : 0;
            result = new TimeSpan(days, hour, min, sec, ms);
            return true;
        }

        public static string TimeSpanToString(TimeSpan ts)
        {
            // Milliseconds are dropped, so this output round-trips only through TryParseTimeSpan,
            // not through the millisecond-aware formats.
            return string.Format("{0:D3}/{1:D2}:{2:D2}:{3:D2}", 
                ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
        }

        public static bool TryParseTimeSpan(string src, out TimeSpan result)
        {
            result = TimeSpan.Zero;
            // Exactly one '/' and two ':' are required, so "1/02:03:04" parses and "02:03:04" or
            // "1/02:03" return false.
            var strings = src.Split(new char[] { '/' });
            if (strings.Length != 2)
            {
                return false;
            }

            int days;
            if (!int.TryParse(strings[0], out days))
            {
                return false;
            }
            
            var others = strings[1].Split(new char[] { ':' });
            if (others.Length != 3)
            {
                return false;
            }
            int hours;
            if (!int.TryParse(others[0], out hours))
            {
                return false;
            }
            int minutes;
            if (!int.TryParse(others[1], out minutes))
            {
                return false;
            }
            int seconds;
            if (!int.TryParse(others[2], out seconds))
            {
                return false;
            }

            result = new TimeSpan(days, hours, minutes, seconds);
            return true;
        }

        private static readonly Regex DateDOYRegex = new Regex(
            @"\s*(?<Year>\d{4})\s*/\s*(?<Doy>\d{1,3})\s*/\s*(?<Hour>\d{1,2})\s*:\s*(?<Minute>\d{1,2})(\s*:\s*(?<Second>\d{1,2})(\s*.\s*(?<MS>\d{3}))?)?\s*");

        private static readonly Regex DateMDRegex = new Regex(
            @"\s*(?<Year>\d{4})\s*/\s*(?<Month>\d{1,2})\s*/\s*(?<Day>\d{1,2})\s*/\s*(?<Hour>\d{1,2})\s*:\s*(?<Minute>\d{1,2})(\s*:\s*(?<Second>\d{1,2})(\s*.\s*(?<MS>\d{3}))?)?\s*");
            
        private static readonly Regex DayHMSRegex = new Regex(
            @"\s*((?<Days>\d{1,10})\s*[/\.])?\s*(?<Hour>\d{1,2})\s*:\s*(?<Minute>\d{1,2})(\s*:\s*(?<Second>\d{1,2})(\s*.\s*(?<MS>\d{3}))?)?\s*");
    }
}
