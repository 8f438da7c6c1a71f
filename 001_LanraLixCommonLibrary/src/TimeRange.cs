/*
 * Models a time span whose start is never later than its end, with tests between spans for
 * overlap, containment, whether one end lies inside another span, and length. Substract combines
 * IsOverlapped, IsStartTimeIn, IsEndTimeIn and CompareLength to cut one span out of this one and
 * return the pieces left over. CombineTimeRanges merges a set of spans into separate groups. While
 * doing so it widens spans in place through UpdateEndTime, which keeps the start-before-end rule.
 * CheckTimeRangeOverLap is a standalone static overlap test whose ends are inclusive.
 */
using System;
using System.Collections.Generic;
using LanraLix.CommonLibrary.Algorithms;

namespace LanraLix.CommonLibrary
{
    public class TimeRange
    {
        /// <summary>
        /// The constructor and both update methods keep mStartTime no later than mEndTime; equal
        /// values give a zero-length range.
        /// </summary>
        private DateTime mStartTime;
        private DateTime mEndTime;

        public TimeRange(DateTime startTime, DateTime endTime) 
        {
            // Equal times pass, so a zero-length range can be built; only a start later than the
            // end throws.
            if (startTime > endTime)
				throw new ArgumentException("The start time should be ahead of the end time.");
            mStartTime = startTime;
            mEndTime = endTime;
        }

        public DateTime StartTime
        {
            get { return mStartTime; }
        }

        public DateTime EndTime
        {
            get { return mEndTime; }
        }

        public void UpdateStartTime(DateTime time)
        {
            if (time > EndTime)
                throw new ArgumentException(string.Format("Invalid new start time {0}", time));
            mStartTime = time;
        }

        public void UpdateEndTime(DateTime time)
        {
            if (time < StartTime)
                throw new ArgumentException(string.Format("Invalid new end time {0}", time));
            mEndTime = time;
        }

        /// <summary>
        /// Ends are exclusive, so ranges that only touch do not overlap: this 08:00-12:00 against
        /// 12:00-13:00 tests 12:00 &lt; 12:00, which is false. CheckTimeRangeOverLap and
        /// Util.HaveOverlap count that pair as overlapping.
        /// </summary>
        public bool IsOverlapped(DateTime pStart, DateTime pEnd)
        {
            return (pStart < mEndTime) && (pEnd > mStartTime);  
        }

        public bool IsOverlapped(TimeRange range)
        {
            return IsOverlapped(range.StartTime, range.EndTime);
        }

        public bool IsStartTimeIn(DateTime pStart, DateTime pEnd)
        {
            // Both bounds are inclusive, so a start equal to pStart or pEnd counts as inside.
            return (this.mStartTime >= pStart) && (this.mStartTime <= pEnd);
        }

        public bool IsEndTimeIn(DateTime pStart, DateTime pEnd)
        {
            return (this.mEndTime >= pStart) && (this.mEndTime <= pEnd);
        }

        //Equal start/end times are considered as contained.
        public bool Contains(TimeRange timeRange)
        {
            return this.mStartTime <= timeRange.mStartTime && this.mEndTime >= timeRange.mEndTime;
        }

        public bool Contains(DateTime startTime,DateTime endTime)
        {
            // Building the TimeRange makes a start later than the end throw ArgumentException.
            return Contains(new TimeRange(startTime, endTime));
        }

        /// <summary>
        /// Get whether the event is during longer than the working time.
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        public int CompareLength(DateTime pStart, DateTime pEnd)
        {
            // Returns 1 when this range is longer than the given one, 0 when equal and -1 when
            // shorter; Substract picks its branch from this.
            if (this.mEndTime.Subtract(this.mStartTime) == pEnd.Subtract(pStart))
                return 0;
            else if (this.mEndTime.Subtract(this.mStartTime) > pEnd.Subtract(pStart))
                return 1;
            else
                return -1;
        }

        /// <summary>
        /// Puts what remains of this range after removing startDate-endDate into results, which is
        /// always a new list. It returns false with an empty list both when the ranges do not
        /// overlap and when the cut covers this whole range, so the caller must tell those cases
        /// apart itself.
        /// </summary>
        public bool Substract(DateTime startDate, DateTime endDate, out List<TimeRange> results)
        {
            results = new List<TimeRange>();
            if (this.IsOverlapped(startDate, endDate))
            {
                // Both ends inside a cut of the same length means the two ranges are identical, so
                // nothing remains.
                if (this.IsStartTimeIn(startDate, endDate) && this.IsEndTimeIn(startDate, endDate)
                    && this.CompareLength(startDate, endDate) == 0)
                    return false;

                // The cut is no longer than this range. For this 08:00-17:00 minus 12:00-13:00,
                // neither end of this lies in the cut, giving 08:00-12:00 and 13:00-17:00; minus
                // 06:00-10:00, the start lies in the cut, giving 10:00-17:00.
                if (this.CompareLength(startDate, endDate) >= 0)
                {
                    if (IsStartTimeIn(startDate, endDate))
                        results.Add(new TimeRange(endDate, this.EndTime));
                    else if (this.IsEndTimeIn(startDate, endDate))
                        results.Add(new TimeRange(this.StartTime, startDate));
                    else
                    {
                        results.Add(new TimeRange(this.StartTime, startDate));
                        results.Add(new TimeRange(endDate, this.EndTime));
                    }
                }
                else
                {
                    // A cut longer than this range cannot sit strictly inside it, so either it
                    // covers both ends and nothing remains, or it covers one end and leaves one
                    // piece: 08:00-10:00 minus 09:00-12:00 keeps 08:00-09:00.
                    if (this.IsStartTimeIn(startDate, endDate) && this.IsEndTimeIn(startDate, endDate))
                        return false;

                    if (this.IsStartTimeIn(startDate, endDate))
                        results.Add(new TimeRange(endDate, this.EndTime));
                    else
                        results.Add(new TimeRange(this.StartTime, startDate));
                }
                return true;
            }
            else
                return false;
        }

        public static IEnumerable<TimeRange> CombineTimeRanges(IEnumerable<TimeRange> ranges)
        {
            List<TimeRange> rangeList = new List<TimeRange>(ranges.SafeItem(new TimeRange[0]));
            if (rangeList.Count == 0)
                return rangeList;

            // Sorting by descending start matters because the stack built from the list has the
            // last element on top, so pops come out in ascending start order.
            rangeList.Sort(delegate(TimeRange x, TimeRange y)
            {
                return y.StartTime.CompareTo(x.StartTime);
            });

            Stack<TimeRange> rangeStack = new Stack<TimeRange>(rangeList);
            Stack<TimeRange> combinedResult = new Stack<TimeRange>();

            // The earliest range opens the first group; currentRange is always the group most
            // recently pushed to combinedResult.
            TimeRange currentRange = rangeStack.Pop();
            combinedResult.Push(currentRange);

            while (rangeStack.Count != 0)
            {
                // Touching ranges, and ranges with the same start (a zero-length one among them),
                // are merged too, because IsOverlapped alone excludes a shared end point.
                if (currentRange.IsOverlapped(rangeStack.Peek()) || currentRange.EndTime == rangeStack.Peek().StartTime
                    || currentRange.StartTime == rangeStack.Peek().StartTime)
                {
                    // The group's end moves only when the next range reaches further, so a range
                    // nested inside the group is dropped. The group is the caller's own TimeRange
                    // object, so its end changes in place.
                    TimeRange nextRange = rangeStack.Pop();
                    if (nextRange.EndTime > currentRange.EndTime)
                        currentRange.UpdateEndTime(nextRange.EndTime);
                }
                else
                {
                    // A gap before the next range starts a new group.
                    currentRange = rangeStack.Pop();
                    combinedResult.Push(currentRange);
                }
            }

            // combinedResult enumerates from its last push, so groups come back in descending
            // start order. For hours 1-3, 2-5, 7-8: 2-5 overlaps 1-3 and widens it to 1-5, 7-8
            // starts a new group, and the result gives 7-8 and then 1-5.
            return combinedResult;
        }

        /// <summary>
        /// Check Time Range Over Lap
        /// </summary>
        /// <param name="startTime">The inital start time.</param>
        /// <param name="endTime">The inital end time.</param>
        /// <param name="startRange">The start of range you want to compare.</param>
        /// <param name="endRange">The end of range you want to compare.</param>
        /// <remarks>
        /// assume no. 1: one range range may avoid outside of the range.otherwise, return false
        /// assume no. 2 :one range range may overlap partial of the range. Return true
        /// </remarks>
        public static bool CheckTimeRangeOverLap(DateTime startTime, DateTime endTime, DateTime startRange, DateTime endRange)
        {
            // Only reversed ranges throw; an equal start and end pass.
            if (startTime > endTime || startRange > endRange)
                throw new ArgumentException("The start time should be ahead of the end time.");

            // Ends are inclusive here. For 08:00-12:00 against 12:00-13:00, neither outside test
            // holds, and 12:00 lies within the second range, so the result is true.
            if (endTime < startRange || startTime > endRange)//For assumption 1 outside of the range
                return false;
            else if ((startTime >= startRange && startTime <= endRange) ||
                   (endTime >= startRange && endTime <= endRange))//For assumption 2
                return true;
            else if (startTime < startRange && endTime > endRange)//For assumption 2
                return true;
            else
                return false;
        }

    }

}
