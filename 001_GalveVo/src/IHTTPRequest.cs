/*
 * Plain data classes shaped for JSON bodies: a result/data pair, info-board records, parking and
 * lend-spot result pages, and paged search options. Constructors only set defaults, so parking
 * lists start empty and a new search begins at page 0 with 10 items per page.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalveVo
{
	public class QueryResult
	{
		public QueryResult()
		{
		}
		public string result{ get; set; }
		/// <summary>
		/// Typed as object, so the payload keeps whatever form the deserializer gives it, and
		/// callers must convert it themselves.
		/// </summary>
		public object data{ get; set; }
	}
	public class InfoBoardInfo
	{
		public int id{ get; set; }
		public string code{ get; set; }
		public string content{ get; set; }
		public string name{ get; set; }
		public double Lat{ get; set; }
		public double Lng{ get; set; }
		/// <summary>
		/// The address and both ports are held as strings, exactly as received.
		/// </summary>
		public string ip{ get; set; }
		public string serverport{ get; set; }
		public string dataport{ get; set; }
	}
	public class CarParkingInfo
	{
		public CarParkingInfo()
		{
		}
		public string carparkName{ get; set; }
		public string address{ get; set; }
		public double lat{ get; set; }
		public double lng{ get; set; }
		public double distance{ get; set; }
		public string openTime{ get; set; }
		public string type{ get; set; }
		public string status{ get; set; }
		public string SpotsNum{ get; set; }
		public string parkSum{ get; set; }
		public string iAd{ get; set; }
		public string CellTitle{ get; set; }
		public string ParkingStatus{ get; set; }
	}
	public class ParkingSearchResult
	{
		public ParkingSearchResult()
		{
			// Both lists start empty so callers can enumerate them even when a response omits one
			// of the arrays; an explicit null in the JSON would still replace them.
			roadParkings = new List<CarParkingInfo> ();
			marketParkings = new List<CarParkingInfo> ();
		}
		public int result{ get; set; }
		public int totalNum{ get; set; }
		public int currentPageNum{ get; set; }
		public int pageNum{ get; set; }
		public int pageIndex{ get; set; }
		public List<CarParkingInfo> roadParkings{ get; set; }
		public List<CarParkingInfo> marketParkings{ get; set; } 
	}

	public class SearchOption
	{
		public SearchOption()
		{
			// Defaults are the first page (index 0), 10 per page and the hybrid search type.
			pageIndex = 0;
			pagePacity = 10;
			type = SearchType.SearchType_Hybrid;
		}
		public int returnType{ get; set; }
		public SearchType type{ get; set; }
		public double latitude{ get; set; }
		public double longitude{ get; set; }
		public int pagePacity {get;set;}
		public int pageIndex {get;set;}
		/// <summary>
		/// JsonIgnore keeps both totals out of the serialized options, so they are local
		/// bookkeeping only.
		/// </summary>
		[JsonIgnore]
		public int TotalCapacity {get;set;}
		[JsonIgnore]
		public int TotalPageCount {get;set;}

	}
	public class LendSpotsResult
	{
		public LendSpotsResult()
		{
		}
		public int result{ get; set; }

		public int total{ get; set; }
		/// <summary>
		/// Stays null until set, because the constructor does not create it.
		/// </summary>
		public List<SpotsLendInfo> data{ get; set; }
	}
	public class SpotsLendInfo
	{
		public string uuid{ get; set; }
		public string company{ get; set; }
		public string icpshi{ get; set; }
		public string icpqu{ get; set; }
		public string registerAddress{ get; set; }
		public string parkAddress{ get; set; }
		public string economicType{ get; set; }
		public string legalRepresentative{ get; set; }
		public string location{ get; set; }
		public string fieldLevel{ get; set; }
		public string storeHouseLevel{ get; set; }
		public string chargeRemark{ get; set; }
		public int filedParkNum{ get; set; }
		public int storeHouseParkNum{ get; set; }
		public int totalParkNum{ get; set; }
		public decimal fieldArea{ get; set; }
		public decimal storeHouseArea{ get; set; }
		public decimal totalArea{ get; set; }
		public string townStreet{ get; set; }
		public string contactPeople{ get; set; }
		public string contactPhone{ get; set; }
		public string mobile{ get; set; }
		public string fax{ get; set; }
		public string zipCode{ get; set; }
		public string buildingName{ get; set; }
		/// <summary>
		/// These fields are typed object, so any JSON type, including null, is accepted without a
		/// conversion error.
		/// </summary>
		public object remark{ get; set; }
		public object carparkid{ get; set; }
		public object currentparkingno{ get; set; }
		public object updatetime{ get; set; }
		public string isrent{ get; set; }
		public object lng{ get; set; }
		public object lat{ get; set; }
		public string SpotTitle{ get; set; }
	}
}
