/*
 * Converts between Unix timestamps, local time and the server's wall-clock time, and formats dates
 * and durations for display. Initialize records three offsets: the local timezone rounded down to
 * whole hours, the server timezone, and the gap between server wall-clock time and DateTime.Now.
 * Until Initialize runs, or after Reset, all three are zero and server time equals local time.
 * Server-side helpers shift DateTime.Now by that gap, and GetTimestamp turns a server wall-clock
 * time back into a timestamp by removing the server timezone.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class UtilTime
	{
		public enum TimeFormat
		{			
			DATE_MONTH_YEAR,
			DAY_ONLY,
            HOUR_MINUTE,
		}

		public enum TimeLeftFormat
		{
			TIMELEFT_HOUR_ONLY,
			TIMELEFT_HOUR_MINUTE_SECOND,
			TIMELEFT_DAY_HOUR_MINUTE,
			TIMELEFT_HOUR_OR_MINUTE,
			TIMELEFT_HOUR_OR_MINUTE_OR_SECOND,
			TIMELEFT_LONG
		}

        /// <summary>
        /// Short duration forms used by GetFormattedTimeLeft. The TIME_FORMAT_LONG forms are used
        /// only by its TIMELEFT_LONG case.
        /// </summary>
        private const string TIME_DAY_FORMAT                 = "{0}d";
        private const string TIME_HOUR_FORMAT                 = "{0}h";
		private const string TIME_MINUTE_FORMAT               = "{0}m";
		private const string TIME_SECOND_FORMAT               = "{0}s";
        private const string TIME_FORMAT_LONG_DAY           = "{0} day(s)";
		private const string TIME_FORMAT_LONG_HOUR            = "{0} hour(s)";
		private const string TIME_FORMAT_LONG_MINUTE          = "{0} minute(s)";
		private const string TIME_DATE_MONTH_YEAR             = "{0} {1} {2}";
		
		/// <summary>
		/// Seconds to add to DateTime.Now to get server wall-clock time.
		/// </summary>
		private static int SrvDiffTime;
		/// <summary>
		/// The server's offset from UTC in seconds, as passed to Initialize.
		/// </summary>
		private static int SrvTimezoneSeconds;
        /// <summary>
        /// The local offset from UTC, floored to whole hours.
        /// </summary>
        private static int LclTimezoneSeconds;
        private static int SecondsPerHour = 3600;

        private static readonly DateTime BaseEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly string[] MONTH_NAME = {"January",
                                                       "February",
                                                       "March",
                                                       "April",
                                                       "May",
                                                       "June",
                                                       "July",
                                                       "August",
                                                       "September",
                                                       "October",
                                                       "November",
                                                       "December"};

        public UtilTime()
        {}

        public static void Reset()
        {
            SrvDiffTime = 0;
            SrvTimezoneSeconds = 0;
            LclTimezoneSeconds = 0;
        }

        public static void Initialize(int srvCurrTimestamp, int srvTimezoneSeconds)
        {
            TimeSpan _diff = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            // Flooring drops partial hours. An offset of +5:30 becomes 5 hours (18000 s), and
            // -3:30 becomes -4 hours (-14400 s), because floor moves toward negative infinity.
            int _timezoneHours = Mathf.FloorToInt((float)_diff.TotalSeconds / SecondsPerHour);
            LclTimezoneSeconds = _timezoneHours * SecondsPerHour;

            // Server wall-clock time is the epoch plus the UTC timestamp plus the server offset.
            // With timestamp 1000000 and offset 25200, this is the epoch plus 1025200 seconds.
            DateTime _serverTime = BaseEpoch.AddSeconds(srvCurrTimestamp + srvTimezoneSeconds);

            SrvTimezoneSeconds = srvTimezoneSeconds;

            // The gap between that server time and the local clock, floored to whole seconds;
            // GetServerDateTime(DateTime) adds it back.
            SrvDiffTime =  (int)Math.Floor((_serverTime - DateTime.Now).TotalSeconds);
        }

        public static int GetNextDay()
        {
            DateTime _nextDay;
            DateTime _localNow = GetServerDateTime(DateTime.Now);
            // Midnight at the start of the next server day, converted back to a UTC timestamp.
            _nextDay = _localNow.Date.AddSeconds(86400);
            return GetTimestamp(_nextDay);
        }

        public static int GetNextMonday()
        {
            DateTime _nextMonday;
            DateTime _localNow = GetServerDateTime(DateTime.Now);
            DateTime _beginToday = _localNow.Date;
            // Counting starts from the start of tomorrow, so today never counts. On a Monday this
            // yields the following week's Monday, and on a Sunday it yields the next day.
            _nextMonday = _beginToday.AddSeconds(86400);        
            int _nextMondayDayNow = (int)_nextMonday.DayOfWeek;
            if (_nextMondayDayNow != 1)
            {
                // DayOfWeek counts Sunday as 0 and Monday as 1. If tomorrow is a Wednesday (3), 1
                // - 3 = -2, and adding 7 gives 5 days to Monday; if tomorrow is a Sunday (0), it
                // gives 1.
                int _daysUntilMonday = 1 - _nextMondayDayNow;
    
                if (_daysUntilMonday < 0)
                {
                    _daysUntilMonday += 7;
                }
                _nextMonday = _nextMonday.AddDays(_daysUntilMonday);
            }
            return GetTimestamp(_nextMonday);
        }

        public static int GetCurrentTimestamp()
        {
            return GetTimestamp(GetServerDateTime(DateTime.Now));
        }

        public static string GetLocalFormattedTime(int timestamp, TimeFormat format)
        {
            // Uses the local offset, so the text shows local wall-clock time. Month names for
            // "MMMM" come from the current culture.
            return GetLocalDateTime(timestamp).ToString(GetStringFormat(format));
        }

        public static bool IsSameDayServer(int timestamp1, int timestamp2)
        {
            // Both timestamps are shifted by the server offset before comparing, so the day
            // boundary is server midnight.
            return IsSameDay(GetServerDateTime(timestamp1), GetServerDateTime(timestamp2));
        }

        public static bool IsSameDayLocal(int timestamp1, int timestamp2)
        {
            return IsSameDay(GetLocalDateTime(timestamp1), GetLocalDateTime(timestamp2));
        }

        public static string GetMonthName(int month)
        {
            // Expects 1 to 12; any other value throws IndexOutOfRangeException.
            return MONTH_NAME[month - 1];
        }

        public static int GetServerDayOfTheWeek()
        {
            return (int)GetServerDateTime(DateTime.Now).DayOfWeek;
        }

		public static string GetFormattedTimeLeft(int timeSecond, TimeLeftFormat format)
		{
			int _second;
			int _minute;
			int _hour;
			int _day;
			string _str = string.Empty;

			// Seconds are a remainder, but minutes and hours are totals, and each case below trims
			// them as it needs. For 3725 s this gives second 5, minute 62, hour 1 and day 0.
			_second = timeSecond % 60;
			_minute = timeSecond / 60;
			_hour = timeSecond / (60 * 60);
            _day = _hour / 24;

			switch (format)
			{
			case TimeLeftFormat.TIMELEFT_HOUR_ONLY:
				// Total hours, so 90000 s gives "25h".
				_str = String.Format(TIME_HOUR_FORMAT, _hour);
				break;

			case TimeLeftFormat.TIMELEFT_HOUR_MINUTE_SECOND:
				// For 3725 s the minute becomes 2, giving "1h 2m". Below an hour it shows minutes
				// and seconds, and below a minute only seconds. Hours are not reduced modulo 24.
				_minute = _minute % 60;
				if (_hour >= 1)
				{
					_str = String.Format("{0} {1}", String.Format(TIME_HOUR_FORMAT, _hour), String.Format(TIME_MINUTE_FORMAT, _minute));
				}
				else if (_minute >= 1)
				{
					_str = String.Format("{0} {1}", String.Format(TIME_MINUTE_FORMAT, _minute), String.Format(TIME_SECOND_FORMAT, _second));
				}
				else
				{
					_str = String.Format(TIME_SECOND_FORMAT, _second);
				}
				break;

            case TimeLeftFormat.TIMELEFT_DAY_HOUR_MINUTE:
                // For 90061 s: day is 1 and hour 25 is reduced to 1, giving "1d 1h".
                _hour = _hour % 24;
                _minute = _minute % 60;
                if (_day >= 1)
                {
                    _str = String.Format("{0} {1}", String.Format(TIME_DAY_FORMAT, _day), String.Format(TIME_HOUR_FORMAT, _hour));
                }
                else if (_hour >= 1)
                {
                    _str = String.Format("{0} {1}", String.Format(TIME_HOUR_FORMAT, _hour), String.Format(TIME_MINUTE_FORMAT, _minute));
                }
                else
                {
                    _str = String.Format("{0}", String.Format( TIME_MINUTE_FORMAT, _minute));
                }
                break;

            case TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE:
                // Hours are taken modulo 24 and days are dropped, so 90000 s (25 h) shows "1h" and
                // exactly 86400 s shows "0m".
                _hour = _hour % 24;
                _minute = _minute % 60;
                if (_hour >= 1)
                {
                    _str = String.Format("{0}", String.Format(TIME_HOUR_FORMAT, _hour));
                }
                else
                {
                    _str = String.Format( "{0}", String.Format(TIME_MINUTE_FORMAT, _minute));
                }
                break;

			case TimeLeftFormat.TIMELEFT_HOUR_OR_MINUTE_OR_SECOND:
				_hour = _hour % 24;
				_minute = _minute % 60;
				if (_hour >= 1)
				{
					_str = String.Format("{0}", String.Format(TIME_HOUR_FORMAT, _hour));
				}
				else if (_minute >= 1)
				{
					_str = String.Format("{0}", String.Format(TIME_MINUTE_FORMAT, _minute));
				}
				else
				{
					_str = String.Format("{0}", String.Format(TIME_SECOND_FORMAT, _second));
				}
				break;

			case TimeLeftFormat.TIMELEFT_LONG:
                // Uses the unreduced totals and shows only the largest nonzero unit, so 90 minutes
                // gives "1 hour(s)". Under a minute no branch matches and the result stays empty.
                if (_day > 0)
                {
                    _str = String.Format(TIME_FORMAT_LONG_DAY, _day);
                }
                else if (_hour > 0)
				{
					_str = String.Format(TIME_FORMAT_LONG_HOUR, _hour);
				}
				else if (_minute > 0)
				{
					_str = String.Format(TIME_FORMAT_LONG_MINUTE, _minute);
				}
				break;

			default:
				// Reached only by values outside the declared members.
				_str = "00:00";
				break;
			}
			
			return _str;
		}

		public static int GetTimestamp(DateTime serverTime)
		{
			// Subtracting the server offset turns server wall-clock time into a UTC timestamp,
			// undoing GetServerDateTime(int).
			return (int)(serverTime - BaseEpoch).TotalSeconds - SrvTimezoneSeconds;
		}

		public static DateTime GetServerDateTime(DateTime localTime)
		{
			// Shifts a local clock reading by the gap from Initialize; it does not convert a
			// timestamp.
			return localTime.AddSeconds(SrvDiffTime);
		}

		private static DateTime GetServerDateTime(int timestamp)
		{
			return BaseEpoch.AddSeconds(timestamp + SrvTimezoneSeconds);
		}

        private static DateTime GetLocalDateTime(int timestamp)
        {
            // Uses the whole-hour local offset recorded by Initialize, not the current time zone
            // rules.
            return BaseEpoch.AddSeconds(timestamp + LclTimezoneSeconds);
        }

		private static string GetStringFormat(TimeFormat format)
		{
			switch (format)
			{
			case TimeFormat.DATE_MONTH_YEAR:
				return "dd MMMM yyyy";

			case TimeFormat.DAY_ONLY:
				return "dd";

			case TimeFormat.HOUR_MINUTE:
				return "HH:mm";

			default:
				return string.Empty;
			}
		}

		private static bool IsSameDay(DateTime time1, DateTime time2)
		{
			// Compares calendar dates only; the time of day is ignored.
			return (time1.Date == time2.Date);
		}
	}
}
