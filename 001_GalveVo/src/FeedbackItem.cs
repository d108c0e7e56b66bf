/*
 * Data objects for submitting user feedback and for the result code and description that come back
 * from a submission.
 */
using System;

namespace GalveVo
{
    public class FeedbackItem
    {
        public FeedbackItem()
        {
            // The submission time is stamped once at construction from the local clock, as 24-hour
            // text with minute precision; assigning submitTime afterwards overwrites it.
            submitTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        public string title { get; set; }

        public string content { get; set; }

        public string contact { get; set; }

        public string submitTime { get; set; }
    }

    public class FeedbackResult
    {
        public FeedbackResult()
        {
        }

        public int result { get; set; }

        public string desc { get; set; }
    }
}
