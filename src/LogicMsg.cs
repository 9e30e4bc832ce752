/// <summary>
/// Event names that logic graph tasks send to drive the plugin flow: init, version mismatch,
/// entering the plugin, lobby or game, game over, and downloading or loading each resource tier.
/// </summary>
public class LogicMsg
{
    public const string cInitOver = "InitOver";
    public const string cVersionDif = "VersionDif";
    public const string cEnterPlug = "EnterPlug";
    public const string cEnterLobby = "EnterLobby";
    public const string cEnterGame = "EnterGame";
    public const string cGameOver = "GameOver";
    public const string cDownPlugResource = "DownPlugResource";
    public const string cDownLobbiesResource = "DownLobbiesResource";
    public const string cDownGameResource = "DownGameResource";
    public const string cLoadPlugResource = "LoadPlugResource";
    public const string cLoadLobbyResource = "LoadLobbyResource";
    public const string cLoadGameResource = "LoadGameResource";
}
