/*
 * Holds a bus line's description as loaded for the arrival-prediction screen: its identity, its
 * terminal stops and service times, and one stop list per direction. StopInfo raises change
 * notifications through SetProperty. As a result, bound list cells redraw when its selection flag
 * or arrival text is updated after a tap.
 */
namespace GalveVo.Models
{
    using System.Collections.Generic;
    using XLabs.Data;

    public class BusLineBaseInfo
    {
        public BusLineBaseInfo()
        {
        }

        /// <summary>
        /// BusPredicationViewModel tests this as a prefix of StartStopName to choose which
        /// direction is shown first.
        /// </summary>
        public string SelectStartStopPartName { get; set; }

        public string EndEarlyTime { get; set; }

        public string EndLateTime { get; set; }

        public string EndStopName { get; set; }

        public string LineID { get; set; }

        public string LineName { get; set; }

        public string StartEarlyTime { get; set; }

        public string StartLateTime { get; set; }

        public string StartStopName { get; set; }

        public LineStopListInfo UpStopListInfo { get; set; }

        public LineStopListInfo DownStopListInfo { get; set; }
    }

    public class LineStopListInfo
    {
        public LineStopListInfo()
        {
            // Starting with an empty list lets callers read StopList before any stops are added;
            // it becomes null only through an explicit null assignment.
            StopList = new List<StopInfo>();
        }

        public bool Direction { get; set; }

        public List<StopInfo> StopList { get; set; }
    }

    public class StopInfo:ObservableObject
    {
        private string _stopName;
        private string _id;
        private bool _selected;
        private string _arriveTime;

        public string StopName
        {
            get
            {
                return _stopName;
            }

            set
            {
                SetProperty(ref _stopName, value);
            }
        }

        public string ID
        {
            get
            {
                return _id;
            }

            set
            {
                SetProperty(ref _id, value);
            }
        }

        /// <summary>
        /// BusPredicationViewModel sets and clears this so that only the most recently tapped stop
        /// is marked.
        /// </summary>
        public bool StopSelected
        {
            get
            {
                return _selected;
            }

            set
            {
                SetProperty(ref _selected, value);
            }
        }

        /// <summary>
        /// Shows a loading notice while a query runs, then either the plate, the stop count and the
        /// time text, or a no-information notice.
        /// </summary>
        public string ArriveTime
        {
            get
            {
                return _arriveTime;
            }

            set
            {
                SetProperty(ref _arriveTime, value);
            }
        }
    }
}
