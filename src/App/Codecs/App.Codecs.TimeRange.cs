/*
 * Holds a start and an end TimeSpan, both zero after construction.
 */
using System;

namespace App.Codecs
{
	public class TimeRange
	{
		public TimeSpan Start;

		public TimeSpan End;

		public TimeRange()
		{
			this.Start = new TimeSpan();
			this.End = new TimeSpan();
		}
	}
}
