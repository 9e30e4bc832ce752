/// <summary>
/// Holds one in-game flag, which OpcodeManager reads to decide whether to add or remove the
/// scene-flag entry.
/// </summary>
public class PlugStateManager:SingletonBehaviour<PlugStateManager> {
    //状态数据
    bool m_IsInGame;

    public void OnInit() {
        m_IsInGame = false;
    }

    public void OnEnterGame() {
        m_IsInGame = true;
    }

    public void OnExitGame() {
        m_IsInGame = false;
    }

    public bool IsInGame() {
        return m_IsInGame;
    }
}
