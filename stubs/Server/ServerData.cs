// Stand-in for the game server: the data it answers from (data.json), plain and mutable.
using System.Text.Json;

namespace ServerStandIn;

public class ServerData
{
    public int plugVersion;
    public int bundleVersion;
    public List<int> packageVersions = new();
    public string serverAddress;
    public string lobby;
    public string mould;
    public int serverVersion;
    public string customerId;
    public int currency;
    public bool gameOpen;
    public string easyArKey;
    public Area area = new();
    public string awardFlag;
    public List<Prize> prizes = new();
    public List<Activity> activities = new();

    public class Area { public double minLongitude, maxLongitude, minLatitude, maxLatitude; }

    public class Prize { public int prizeId; public string prizeName; public string prizeType; public float prizeValue; }

    public class Activity
    {
        public int activityId, gameId, operatingPositionNo;
        public string gameName, gameSourceName, mouldName, activityData;
        public long timeDisplay;
    }

    // Reads a data file; null: data.json beside the Server assembly.
    public static ServerData Load(string file = null)
    {
        file ??= Path.Combine(Path.GetDirectoryName(typeof(ServerData).Assembly.Location), "data.json");
        return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
    }
}
