/*
 * Subtracts new bookings from a list of free time ranges. GetRemains calls ReduceSchedule once per
 * new range, and each call trims, removes or splits the existing ranges in place. The caller's
 * list is therefore changed and returned, not copied.
 */
using System;
using System.Collections.Generic;

namespace LanraLix.CommonLibrary
{
	public class ScheduleTime
	{
        public DateTime StartDate;
        public DateTime EndDate;		

		public ScheduleTime(DateTime startDate, DateTime endDate)
		{
			StartDate = startDate;
			EndDate = endDate;
		}
        public ScheduleTime()
        {
        }
	}
	public class ScheduleController
	{
        public static List<ScheduleTime> GetRemains(List<ScheduleTime> arrExistingSchedules, List<ScheduleTime> arrNewSchedules)
		{
			// A null or empty existing list gives null rather than an empty list; with no new
			// ranges, the existing list comes back unchanged.
			if (arrExistingSchedules == null || arrExistingSchedules.Count == 0)
				return null;
			if (arrNewSchedules == null || arrNewSchedules.Count == 0)
				return arrExistingSchedules;

			foreach(ScheduleTime order in arrNewSchedules)
			{
				ReduceSchedule(arrExistingSchedules, order.StartDate, order.EndDate);
			}
			return arrExistingSchedules;
		}

        private static void ReduceSchedule(List<ScheduleTime> list, DateTime startTime, DateTime endTime)
		{
			for (int i = 0; i < list.Count; i++)
			{
				ScheduleTime schedule = list[i];

				// Ranges that only touch do not overlap, for example one ending at 9:00 and a
				// booking that starts at 9:00.
				if (endTime <= schedule.StartDate || startTime >= schedule.EndDate)
				{
				}
				else if (startTime <= schedule.StartDate)
				{
					if (endTime >= schedule.EndDate)
					{
						list.RemoveAt(i);
                        i--;//因RemoveAt(i)时后面的成员向前移动，所以再执行i＋＋后相当于跳过了一个成员
					}
					else
					{
						schedule.StartDate = endTime;
					}
				}
				else
				{
					// Example: existing 8:00–12:00 minus a booking of 9:00–10:00 keeps 8:00–9:00
					// here and inserts 10:00–12:00 right after it.
					if (endTime >= schedule.EndDate)
					{
						schedule.EndDate = startTime;
					}
					else
					{
						ScheduleTime newSchedule = new ScheduleTime(endTime, schedule.EndDate);
						schedule.EndDate = startTime;
						list.Insert(i + 1, newSchedule);
                        i++;//因Insert(i+1)时后面的成员向后移动，所以需执行i＋＋以避免对新插入项进行判断
					}
				}
			}
		}

	}
}
