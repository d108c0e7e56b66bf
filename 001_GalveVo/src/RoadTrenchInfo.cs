/*
 * Shapes of a road-trench query reply: a result code, a total count and a list of dig records.
 * Each record carries a permit number, construction start and end times, a road name, coordinates,
 * a dig type, a status and a message.
 */
using System.Collections.Generic;

namespace GalveVo
{
    public class RoadTrenchInfo
    {
        public RoadTrenchInfo()
        {
        }

        public string id { get; set; }
        public string licencenum { get; set; }
        public string constructStartTime { get; set; }
        public string constructOverTime { get; set; }
        public string roadname { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public string digtype { get; set; }
        public int status { get; set; }
        public string digmessage { get; set; }
    }

    public class RoadTrenchQueryResult
    {
        public RoadTrenchQueryResult()
        {
        }

        public int result{ get; set; }

        public int total { get; set; }

        public List<RoadTrenchInfo> data { get; set; }

    }
}
