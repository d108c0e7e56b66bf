/*
 * Data holder for a success flag, plate number, stop count, distance and time text.
 */
namespace GalveVo.Models
{
	public class ArriveBusInfo
	{
		public ArriveBusInfo()
		{	
		}
		public bool Result{ get; set; }
		public string PlateNo{ get; set; }
		public int StopNum{ get; set; }
		public int Distance{ get; set; }
		public string TimeDesc{ get; set; }
	}
}
