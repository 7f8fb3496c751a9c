using System;

namespace Perception.PNRF
{
    /// <summary>
    /// Immutable class describing a recording time
    /// </summary>
    public class RecordingTime : IComparable
    {
        public RecordingTime(int year, int day, double time)
        {
            Year = year;
            Day = day;
            Time = time;
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as RecordingTime);
        }

        /// <summary>
        /// Indicates whether this time (year,day,time) is "empty"
        /// </summary>
        public bool IsEmpty { get {
            return this.Year==0;
        } }


        /// <summary>
        /// Year
        /// </summary>
        public int Year { get; private set; }
        
        /// <summary>
        /// Day
        /// </summary>
        public int Day { get; private set; }
        
        /// <summary>
        /// Time
        /// </summary>
        public double Time { get; private set; }
        
        /// <summary>
        /// Provides a general comparison operator.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(RecordingTime other)
        {
            if (Year == 0)
                return other.Year == 0 ? 0 : 1;   // we follow other
            else if (other.Year == 0)
                return -1;  // we preceed 'other"
            
            int difference = Year.CompareTo(other.Year);
            if (difference != 0)
                return difference;

            difference = Day.CompareTo(other.Day);
            if (difference != 0)
                return difference;

            return Time.CompareTo(other.Time); 
        }


        /// <summary>
        /// Static method to create an empty RecordingTime
        /// </summary>
        public static RecordingTime Empty = new RecordingTime(0, 0, 0);
    }
}
