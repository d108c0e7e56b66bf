// Stand-in for the CNService SOAP web service: each answer is computed from data.json and the request.
using System.ServiceModel;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using SoapCore;

var port = Environment.GetEnvironmentVariable("CNSERVICE_PORT") ?? "8733";
var dataPath = Environment.GetEnvironmentVariable("CNSERVICE_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSoapCore();
builder.Services.AddSingleton(CNData.Load(dataPath));
builder.Services.AddSingleton<ICNService, CNServiceImpl>();
var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<ICNService>("/CNService.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
Console.WriteLine($"CNService on http://127.0.0.1:{port}/CNService.asmx, data {dataPath}");
app.Run($"http://127.0.0.1:{port}");

[ServiceContract(Namespace = "http://tempuri.org/")]
public interface ICNService
{
    [OperationContract] string ReturnCameraInformation();
    [OperationContract] string ReturnFilePath(string code);
    [OperationContract] string ReturnParkingsInformation(string json);
    [OperationContract] string ShopsRent();
    [OperationContract] string ReturnBicycleParkingsInformation(string json);
    [OperationContract] string ReturnBusEssentialInformation(string name);
    [OperationContract] string ReturnBusSiteInformation(string lineName, string lineId);
    [OperationContract] string ReturnBusRealTimeInformation(string name, string lineid, string stopid, string direction);
    [OperationContract] string ReturnParkingLot(string keyword);
    [OperationContract] string ReturnDigroadInfo();
    [OperationContract] string reclaimFeedbackFromTerminal(string title, string content, string contact, string submitTime);
}

public class CNServiceImpl(CNData data) : ICNService
{
    static readonly JsonSerializerOptions Opts = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static string Json(object o) => JsonSerializer.Serialize(o, Opts);
    static JsonArray Copy(IEnumerable<JsonNode> items) => new(items.Select(i => i.DeepClone()).ToArray());

    public string ReturnCameraInformation() => Json(new { result = "0", data = Copy(data.boards.Select(b => { var c = b.DeepClone(); c.AsObject().Remove("file"); return c; })) });

    public string ReturnFilePath(string code)
    {
        var board = data.boards.FirstOrDefault(b => (string)b["code"] == code);
        return board == null ? "" : $"ftp://{Environment.GetEnvironmentVariable("FTP_HOST") ?? "127.0.0.1"}:{Environment.GetEnvironmentVariable("FTP_PORT") ?? "2121"}/{board["file"]}";
    }

    // Nearest first from the request's point, filtered by type (0 road, 1 market, 2 both), one page of pagePacity items.
    static (List<JsonNode> page, object paging) Page(JsonArray items, string json, bool byType)
    {
        var opt = JsonNode.Parse(json);
        double lat = (double)opt["latitude"], lng = (double)opt["longitude"];
        int type = (int)opt["type"], index = (int)opt["pageIndex"], size = (int)opt["pagePacity"];
        var all = items.Where(p => !byType || type == 2 || (string)p["type"] == type.ToString())
            .Select(p => { var c = p.DeepClone(); c["distance"] = Math.Round(CNData.Metres(lat, lng, (double)p["lat"], (double)p["lng"])); return c; })
            .OrderBy(c => (double)c["distance"]).ToList();
        var page = all.Skip(index * size).Take(size).ToList();
        return (page, new { totalNum = all.Count, currentPageNum = size, pageNum = (all.Count + size - 1) / size, pageIndex = index });
    }

    static string Parkings(List<JsonNode> list, object paging)
    {
        var o = JsonSerializer.SerializeToNode(paging, Opts).AsObject();
        o["result"] = 0;
        o["roadParkings"] = Copy(list.Where(p => (string)p["type"] == "0"));
        o["marketParkings"] = Copy(list.Where(p => (string)p["type"] == "1"));
        return o.ToJsonString(Opts);
    }

    public string ReturnParkingsInformation(string json)
    {
        var (page, paging) = Page(data.parkings, json, true);
        return Parkings(page, paging);
    }

    public string ReturnBicycleParkingsInformation(string json)
    {
        var (page, paging) = Page(data.bicycles, json, false);
        var o = JsonSerializer.SerializeToNode(paging, Opts).AsObject();
        o["result"] = 0;
        o["bicycle"] = Copy(page);
        return o.ToJsonString(Opts);
    }

    public string ReturnParkingLot(string keyword)
    {
        var found = data.parkings.Where(p => ((string)p["carparkName"]).Contains(keyword) || ((string)p["address"]).Contains(keyword)).ToList();
        return Parkings(found, new { totalNum = found.Count, currentPageNum = found.Count, pageNum = found.Count > 0 ? 1 : 0, pageIndex = 0 });
    }

    public string ShopsRent() => Json(new { result = 0, total = data.spots.Count, data = data.spots });

    public string ReturnDigroadInfo() => Json(new { result = 0, total = data.roadWorks.Count, data = data.roadWorks });

    public string reclaimFeedbackFromTerminal(string title, string content, string contact, string submitTime)
    {
        lock (data.feedback)
        {
            var item = new JsonObject { ["title"] = title, ["content"] = content, ["contact"] = contact, ["submitTime"] = submitTime };
            data.feedback.Add(item);
            try { File.WriteAllText(data.FeedbackPath, data.feedback.ToJsonString(Opts)); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                data.feedback.Remove(item);
                return Json(new { result = 0, desc = "反馈保存失败:" + e.Message });
            }
            return Json(new { result = 1, desc = $"反馈已收到,第{data.feedback.Count}条" });
        }
    }

    public string ReturnBusEssentialInformation(string name)
    {
        var line = data.lines.FirstOrDefault(l => l.name == name);
        if (line == null) return "line not found";
        return new XElement("linedetail", new XElement("end_earlytime", line.end_earlytime), new XElement("end_latetime", line.end_latetime),
            new XElement("end_stop", line.stops[^1].name), new XElement("line_id", line.line_id), new XElement("start_earlytime", line.start_earlytime),
            new XElement("start_latetime", line.start_latetime), new XElement("start_stop", line.stops[0].name)).ToString();
    }

    public string ReturnBusSiteInformation(string lineName, string lineId)
    {
        var line = data.lines.FirstOrDefault(l => l.line_id == lineId || l.name == lineName);
        if (line == null) return "line not found";
        XElement Stops(string dir) => new("lineResults" + dir, line.Direction(dir).Select((s, i) => new XElement("stop", new XElement("zdmc", s.name), new XElement("id", i + 1))));
        return new XElement("lineInfoDetails", Stops("0"), Stops("1")).ToString();
    }

    // The nearest bus at or before the asked stop in the asked direction; its position is a stop index in that direction.
    public string ReturnBusRealTimeInformation(string name, string lineid, string stopid, string direction)
    {
        var line = data.lines.FirstOrDefault(l => l.line_id == lineid || l.name == name);
        if (line == null) return "line not found";
        var stops = line.Direction(direction);
        int target = int.Parse(stopid) - 1;
        var bus = line.buses.Where(b => b.direction == direction && b.position <= target).OrderByDescending(b => b.position).FirstOrDefault();
        var cars = new XElement("cars");
        if (bus != null)
        {
            double metres = 0;
            for (int i = bus.position; i < target; i++) metres += CNData.Metres(stops[i].lat, stops[i].lng, stops[i + 1].lat, stops[i + 1].lng);
            cars.Add(new XElement("car", new XElement("terminal", bus.plate), new XElement("stopdis", target - bus.position),
                new XElement("distance", (int)Math.Round(metres)), new XElement("time", (int)Math.Round(metres / data.busSpeed))));
        }
        return new XElement("result", cars).ToString();
    }
}

public class CNData
{
    public double busSpeed { get; set; }
    public JsonArray parkings { get; set; }
    public JsonArray bicycles { get; set; }
    public List<JsonNode> boards { get; set; }
    public JsonArray spots { get; set; }
    public JsonArray roadWorks { get; set; }
    public List<BusLine> lines { get; set; }
    public JsonArray feedback = new();
    public string FeedbackPath;

    public static CNData Load(string path)
    {
        var d = JsonSerializer.Deserialize<CNData>(File.ReadAllText(path));
        d.FeedbackPath = Environment.GetEnvironmentVariable("CNSERVICE_FEEDBACK") ?? Path.Combine(Path.GetTempPath(), "cnservice-feedback.json");
        return d;
    }

    public static double Metres(double lat1, double lng1, double lat2, double lng2)
    {
        double r = Math.PI / 180, a = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lng2 - lng1) * r / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
    }
}

public class BusLine
{
    public string name { get; set; }
    public string line_id { get; set; }
    public string start_earlytime { get; set; }
    public string start_latetime { get; set; }
    public string end_earlytime { get; set; }
    public string end_latetime { get; set; }
    public List<BusStop> stops { get; set; }
    public List<Bus> buses { get; set; }
    public List<BusStop> Direction(string dir) => dir == "1" ? Enumerable.Reverse(stops).ToList() : stops;
}

public record BusStop(string name, double lat, double lng);
public record Bus(string plate, string direction, int position);
