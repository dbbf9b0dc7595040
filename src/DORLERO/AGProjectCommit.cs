/*
 * Holds one project commit record (id, author, message and date), keeping the date as a
 * DateTimeOffset and exposing it as a DateTime and as two formatted strings.
 */
using System;

namespace DORLERO
{
	public class AGProjectCommit
	{
		public AGProjectCommit()
		{
		}
		internal DateTimeOffset _CommitDate;
		public DateTime CommitDate { get { return _CommitDate.DateTime; } set { _CommitDate = value; } }

		public string CommitDateAsString {
			get {
				return _CommitDate.ToString("yyyy/MM/dd HH:mm:ss");
			}
		}
		/// <summary>
		/// Appends the seconds since midnight, padded to five digits, to the date: 13:05:09 gives
		/// 47109, and 23:59:59 gives 86399, the widest value.
		/// </summary>
		public string CommitDateAsVersion {
			get {
				int sec = (((_CommitDate.Hour * 60) + _CommitDate.Minute) * 60) + _CommitDate.Second;
				return _CommitDate.ToString("yyyy.MM.dd") + "." + sec.ToString().PadLeft(5, '0');
			}
		}
		public string CommitId = string.Empty;
		public string Author = string.Empty;
		public string Message = string.Empty;
	}
}
