/*
 * Wraps a single CNService web-service client in async methods that fetch traffic data for the
 * app: info boards, parking, bicycle points, bus lines and arrivals, road works, and feedback
 * submission. Each public method shows a loading dialog and runs the blocking client call inside
 * Task.Run. It then parses the returned string as JSON or XML and hides the dialog; on failure it
 * shows an error dialog and returns null. Dialog calls are mostly posted to the UI thread through
 * Device.BeginInvokeOnMainThread. All methods share the one client and its timeout; the business
 * type passed at construction only affects the private info-board query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GalveVo.Droid.CNWebService;
using Acr.UserDialogs;
using Newtonsoft.Json;
using GalveVo.Models;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace GalveVo.Droid
{
	public class WebserviceUtils  {
		/// <summary>
		/// Loading text shared by most methods; the info-board, road-works and feedback methods
		/// pass their own texts instead.
		/// </summary>
		const string loaddata = "正在请求数据...";
		/// <summary>
		/// Message shown whenever a service reply cannot be parsed into the expected model.
		/// </summary>
		const string error = "解析失败";

		#region Variables
		/// <summary>
		/// Decides which request QueryRemoteDataThroughWebservice makes; it is fixed for the life
		/// of the instance.
		/// </summary>
		private BusinessType _busiType;
		private CNService _client;
		#endregion

		/// <summary>
		/// The default business type lets a parameterless instance serve GetInfoboardsList.
		/// </summary>
		public WebserviceUtils(BusinessType type = BusinessType.BusinessType_InfoBoardList) 		{
			_busiType = type;
			var c = new CNService ();

			// Set before the client is stored, so every request made through _client uses this
			// timeout.
			c.Timeout = 10000;
			_client = c;
		}

		/// <summary>
		/// 通过Webservice请求远程数据
		/// </summary>
		/// <param name="code">信息板code</param>
		/// <returns></returns>
		private async Task<QueryResult> QueryRemoteDataThroughWebservice(string code = null) {
			QueryResult result = null;

			// Only BusinessType_InfoBoardList issues a request. Any other business type returns null without
			// showing a loading or error dialog.
			switch (_busiType) {
			case BusinessType.BusinessType_InfoBoardList: //情报板列表
				{
					string resultStr = null;
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowLoading ("正在加载情报板数据...");
					});
					try {
						// The client call blocks, so it runs on the thread pool; an exception it
						// throws surfaces at the await and lands in the catch below.
						await Task.Run (() => {
							resultStr = _client.ReturnCameraInformation ();
						});
					} catch (Exception ex) {
						Device.BeginInvokeOnMainThread (() => {
							UserDialogs.Instance.ShowError ("加载失败", 1);
						});
						return null;
					}
					try {
						// A null reply is not checked first: Newtonsoft throws on a null string,
						// so it takes the same parse-error path as malformed JSON.
						result = JsonConvert.DeserializeObject<QueryResult> (resultStr);
					} catch (Exception ex) {
						Device.BeginInvokeOnMainThread (() => {
							UserDialogs.Instance.ShowError (error, 1);
						});
						return null;
					}
				}
				break;
			default:
				{
					result = null;
				}
				break;
			}

			return result;
		}

		/// <summary>
		/// 获取情报板列表
		/// </summary>
		/// <returns></returns>
		public async Task<List<InfoBoardInfo>> GetInfoboardsList() {
			List<InfoBoardInfo> list = null;

			// A null here means the request or parse already failed and its error dialog is
			// showing, so no further parsing or hiding is done.
			QueryResult result = await QueryRemoteDataThroughWebservice ();

			if (result != null) {
				try {
					// The payload in data is turned back into text and parsed a second time as the
					// list; a null data throws here and is caught below.
					var rrr = result.data.ToString();

					list = JsonConvert.DeserializeObject<List<InfoBoardInfo>> (rrr);
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError (error, 1);
					});
				}
				// Runs after both a successful parse and a caught parse error, so the list comes
				// back as null in the latter case.
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.HideLoading ();
				});
			}

			return list;
		}

		/// <summary>
		/// 获取情报板视频播放地址
		/// </summary>
		/// <param name="code">信息板code</param>
		/// <returns></returns>
		public async Task<string> GetInfoboardPictureURL(string code) {
			// The service's reply is returned as-is with no parsing, so a null reply from the
			// client reaches the caller unchanged.
			string url = null;

			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading (loaddata);
			});
			try {
				await Task.Run (() => {
					url = _client.ReturnFilePath (code);				
				});
			} catch (Exception ex) {
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("加载失败", 1);
				});
				return null;
			}
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});
			
			return url;
		}

		/// <summary>
		/// 请求停车场信息
		/// </summary>
		/// <param name="option">搜索参数</param>
		/// <returns></returns>
		public async Task<ParkingSearchResult> GetParkingSearchResult(SearchOption option) {
			// The search options travel to the service as one JSON string argument rather than as
			// separate parameters.
			string str = JsonConvert.SerializeObject (option);
			ParkingSearchResult result = null;
			string resultStr = null;

			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading (loaddata);
			});
			try {
				await Task.Run (() => {
					resultStr = _client.ReturnParkingsInformation (str);
				});
			} catch (Exception ex) {
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("加载失败", 1);
				});
				return null;
			}

			// A null reply is not treated as an error: parsing is skipped, the dialog is hidden
			// and null is returned.
			if (resultStr != null) {
				try {
					result = JsonConvert.DeserializeObject<ParkingSearchResult> (resultStr);
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError (error, 1);
					});
					return null;
				}
			}
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});

			return result;
		}

		/// <summary>
		/// 获取路内停车租赁点列表
		/// </summary>
		/// <returns>路内停车租赁点列表</returns>
		public async Task<LendSpotsResult> GetLendSpotsResult() {
			string resultStr = null;
			LendSpotsResult result = null;

			// Unlike most methods here, dialogs are called directly rather than posted to the main
			// thread, so they run on whatever thread the method is on at that point.
			UserDialogs.Instance.ShowLoading (loaddata);
			try {
				await Task.Run (() => {
					resultStr = _client.ShopsRent ();
				});
			} catch (Exception ex) {
				UserDialogs.Instance.ShowError ("加载失败", 1);
				return null;
			}

			if (resultStr != null) {
				try {
					result = JsonConvert.DeserializeObject<LendSpotsResult> (resultStr);
				} catch (Exception ex) {
					UserDialogs.Instance.ShowError (error, 1);
					return null;
				}
			}
			UserDialogs.Instance.HideLoading ();

			return result;
		}

		/// <summary>
		/// 查询公共自行车停车点信息
		/// </summary>
		/// <returns>公共自行车停车点查询结果</returns>
		/// <param name="option">查询条件</param>
		public async Task<BicycleQueryResult> GetPublicBicycleResult(SearchOption option) {
			// Same request pattern as GetParkingSearchResult, with options serialized to JSON and
			// dialogs called directly on the current thread.
			string str = JsonConvert.SerializeObject (option);
			string resultStr = null;
			BicycleQueryResult result = null;

			UserDialogs.Instance.ShowLoading (loaddata);
			try {
				await Task.Run (() => {
					resultStr = _client.ReturnBicycleParkingsInformation (str);
				});
			} catch (Exception ex) {
				UserDialogs.Instance.ShowError ("加载失败", 1);
				return null;
			}

			if (resultStr != null) {
				try {
					result = JsonConvert.DeserializeObject<BicycleQueryResult> (resultStr);
				} catch (Exception ex) {
					UserDialogs.Instance.ShowError (error, 1);
					return null;
				}
			}
			UserDialogs.Instance.HideLoading ();

			return result;
		}

		/// <summary>
		/// 查询公交线路信息
		/// </summary>
		/// <returns>公交线路信息</returns>
		/// <param name="lineName">线路名称</param>
		public async Task<BusLineBaseInfo> QueryBusLineInfo(string lineName) {
			// Two requests are chained: the first reply supplies the line id, and the second
			// request needs it to fetch the stop lists.
			string resultStr = null;
			BusLineBaseInfo result = new BusLineBaseInfo ();
			XmlDocument doc;
			XmlNode node;
			XmlNodeList nodeList;

			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading (loaddata);
			});
			try {
				await Task.Run (() => {
					resultStr = _client.ReturnBusEssentialInformation (lineName);
				});
			} catch (Exception ex) {
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("线路基础信息加载失败", 1);
				});
				return null;
			}

			#region 请求首末站基础信息来填充【线路基本信息】模型类中的属性
			{
				doc = new XmlDocument ();
				try {
					doc.LoadXml (resultStr);
				} catch (Exception ex) {
					// When the reply is not XML, its own text is shown as the error message. A
					// null reply, or one starting with "line", is replaced by a fixed no-such-line
					// message instead.
					if (resultStr == null || resultStr.Trim().StartsWith("line")) {
						resultStr = "无此线路信息";
					}
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError (resultStr, 1);
					});
					return null;
				}
				try {
					// The reply's root is either linedetail or linedetails; in the latter case
					// only its first child entry is read.
					node = doc.SelectSingleNode ("linedetail");
					if (node == null) {
						node = doc.SelectSingleNode ("linedetails").FirstChild;
					}
					// A missing element makes SelectSingleNode return null, and the InnerText
					// access then throws into the catch, failing the whole lookup.
					result.EndEarlyTime = node.SelectSingleNode ("end_earlytime").InnerText.Trim ();
					result.EndLateTime = node.SelectSingleNode ("end_latetime").InnerText.Trim ();
					result.EndStopName = node.SelectSingleNode ("end_stop").InnerText.Trim ();
					result.LineID = node.SelectSingleNode ("line_id").InnerText.Trim ();
					// The name is taken from the argument, not the reply, and is sent back to the
					// service in the second request.
					result.LineName = lineName;
					result.StartEarlyTime = node.SelectSingleNode ("start_earlytime").InnerText.Trim ();
					result.StartLateTime = node.SelectSingleNode ("start_latetime").InnerText.Trim ();
					result.StartStopName = node.SelectSingleNode ("start_stop").InnerText.Trim ();
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError ("线路基础信息读取失败", 1);
					});
					return null;
				}
			}
			#endregion
			#region 请求线路站点信息来填充【线路基本信息】模型类的属性
			{
				try {
					await Task.Run (() => {
						resultStr = _client.ReturnBusSiteInformation (result.LineName, result.LineID);
					});
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError ("线路站点加载失败", 1);
					});
					return null;
				}
				try {
					// Loading into the same document replaces the first reply's content.
					doc.LoadXml (resultStr);
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						// As with the first reply, unparseable text is shown to the user verbatim
						// as the error message.
						UserDialogs.Instance.ShowError (resultStr, 1);
					});
					return null;
				}
				try {
					node = doc.SelectSingleNode ("lineInfoDetails");
					LineStopListInfo up = new LineStopListInfo (), down = new LineStopListInfo ();

					// lineResults0 fills the up list with Direction true, and lineResults1 fills
					// the down list with Direction false; each stop takes its name from zdmc and
					// its id from id.
					up.Direction = true;
					nodeList = node.SelectSingleNode ("lineResults0").SelectNodes ("stop");
					foreach (XmlNode stopNode in nodeList) {
						StopInfo info = new StopInfo ();

						info.StopName = stopNode.SelectSingleNode ("zdmc").InnerText.Trim ();
						info.ID = stopNode.SelectSingleNode ("id").InnerText.Trim ();
						up.StopList.Add (info);
					}
					down.Direction = false;
					nodeList = node.SelectSingleNode ("lineResults1").SelectNodes ("stop");
					foreach (XmlNode stopNode in nodeList) {
						StopInfo info = new StopInfo ();

						info.StopName = stopNode.SelectSingleNode ("zdmc").InnerText.Trim ();
						info.ID = stopNode.SelectSingleNode ("id").InnerText.Trim ();
						down.StopList.Add (info);
					}

					result.UpStopListInfo = up;
					result.DownStopListInfo = down;
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError ("线路站点列表读取失败", 1);
					});
					return null;
				}
			}
			#endregion
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});

			return result;
		}

		/// <summary>
		/// 查询线路实时到站信息
		/// </summary>
		/// <returns>线路实时到站信息</returns>
		/// <param name="name"></param>
		/// <param name="lineid"></param>
		/// <param name="stopid"></param>
		/// <param name="direction"></param>
		public async Task<ArriveBusInfo> QueryArriveBusInfo(string name, string lineid, string stopid, bool direction) {
			string resultStr = null;
			ArriveBusInfo result = new ArriveBusInfo();
			XmlDocument doc;
			XmlNode node;

			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading (loaddata);
			});
			try {
				await Task.Run (() => {
					// The direction flag is sent as text: true becomes "0" and false becomes "1".
					resultStr = _client.ReturnBusRealTimeInformation(name, lineid, stopid, direction ? "0" : "1");
				});
			} catch (Exception ex) {
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("加载失败", 1);
				});
				return null;
			}

			doc = new XmlDocument ();
			try {
				// An empty or whitespace reply yields an empty ArriveBusInfo rather than null.
				// Here the dialog is hidden directly, not posted to the main thread.
				if (string.IsNullOrWhiteSpace (resultStr)) {
					UserDialogs.Instance.HideLoading ();
					return result;
				}
				doc.LoadXml (resultStr);
			} catch (Exception ex) {
				// Unparseable XML only hides the dialog; no error is shown and null is returned.
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.HideLoading ();
				});
				return null;
			}
			try {
				// The car element is looked for under the first child of the result root; when it
				// is absent the result is marked false.
				node = doc.SelectSingleNode ("result").FirstChild.SelectSingleNode("car");
				if (node != null) {
					result.Result = true;
					result.PlateNo = node.SelectSingleNode ("terminal").InnerText;
					// Convert.ToInt16 throws on non-numeric or out-of-range text (above 32767), so
					// Result becomes false even though PlateNo may already be set; for example,
					// "3" gives StopNum 3.
					result.StopNum = Convert.ToInt16 (node.SelectSingleNode ("stopdis").InnerText);
					result.Distance = Convert.ToInt32 (node.SelectSingleNode ("distance").InnerText);
					result.TimeDesc = node.SelectSingleNode ("time").InnerText;
				} else {
					result.Result = false;
				}
			} catch (Exception ex) {
				// Any read failure still returns the object, not null, so callers must check
				// Result.
				result.Result = false;
			}
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});

			return result;
		}

		/// <summary>
		/// 停车场查询
		/// </summary>
		/// <returns>停车场查询</returns>
		/// <param name="keyword"></param>
		public async Task<ParkingSearchResult> QueryParkingSearchInfo(string keyword) {
			string resultStr = null;
			ParkingSearchResult result = null;

			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading (loaddata);
			});
			try {
				await Task.Run (() => {
					// The keyword goes to the service as plain text; the reply is parsed into the
					// same model used by GetParkingSearchResult.
					resultStr = _client.ReturnParkingLot (keyword);
				});
			} catch (Exception ex) {
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("加载失败", 1);
				});
				return null;
			}

			if (resultStr != null) {
				try {
					result = JsonConvert.DeserializeObject<ParkingSearchResult> (resultStr);
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError (error, 1);
					});
					return null;
				}
			}
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});

			return result;
		}

		/// <summary>
		/// 掘路施工信息查询
		/// </summary>
		/// <returns>掘路施工信息查询</returns>
		public async Task<RoadTrenchQueryResult> QueryRoadTrenchInfo() {
			string resultStr = null;
			RoadTrenchQueryResult result = null;

			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading ("加载掘路信息...");
			});
			try {
				await Task.Run (() => {
					// Takes no parameters, and it follows the same null-reply rule: a null reply
					// skips parsing and returns null with the dialog hidden.
					resultStr = _client.ReturnDigroadInfo ();
				});
			} catch (Exception ex) {
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("掘路信息加载失败", 1);
				});
				return null;
			}

			if (resultStr != null) {
				try {
					result = JsonConvert.DeserializeObject<RoadTrenchQueryResult> (resultStr);
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError (error, 1);
					});
					return null;
				}
			}
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});

			return result;
		}

		/// <summary>
		/// 交通建议反馈提交
		/// </summary>
		/// <returns>反馈提交结果</returns>
		/// <param name="item">反馈内容模型</param>
		public async Task<FeedbackResult> SubmitFeedbackAdvice(FeedbackItem item) {
			FeedbackResult result = null;
			string str = null;

            Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.ShowLoading ("请稍候...");
			});
			try {
				// The call is not wrapped in Task.Run and the method has no await, so it runs
				// synchronously and blocks the calling thread until the service replies or times
				// out. A null item throws here and takes the failure path.
				str = _client.reclaimFeedbackFromTerminal (item.title, item.content, item.contact, item.submitTime);
			} catch (Exception ex) {
				// The error replaces the loading dialog.
				Device.BeginInvokeOnMainThread (() => {
					UserDialogs.Instance.ShowError ("提交失败,请重试", 1);
				});
				return null;
			}
			if (str != null) {
				try {
					// A null reply skips parsing, so the method returns null while hiding the
					// dialog, the same as other methods here.
					result = JsonConvert.DeserializeObject<FeedbackResult> (str);
				} catch (Exception ex) {
					Device.BeginInvokeOnMainThread (() => {
						UserDialogs.Instance.ShowError (error, 1);
					});
					return null;
				}
			}
			Device.BeginInvokeOnMainThread (() => {
				UserDialogs.Instance.HideLoading ();
			});

			return result;
		}
	}
}
