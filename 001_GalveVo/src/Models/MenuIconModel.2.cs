/*
 * Data classes for a bicycle station record and for a paged query result that holds a list of
 * these records.
 */
using System.Collections.Generic;

namespace GalveVo.Models
{
	public class BicycleInfo
	{
		public BicycleInfo()
		{
		}
		public string netName{get;set;}
		public string address{get;set;}
		public double lng{get;set;}
		public double lat{get;set;}
		public int bicycleNum{get;set;}
		public double distance{get;set;}
	}

	public class BicycleQueryResult
	{
		public BicycleQueryResult()
		{
		}
		public int result{ get; set; }
		public int totalNum{ get; set; }
		public int currentPageNum{ get; set; }
		public int pageNum{ get; set; }
		public int pageIndex{ get; set; }
		/// <summary>
		/// Not created by the constructor, so it is null until assigned.
		/// </summary>
		public List<BicycleInfo>bicycle{get;set;}
	}


}
