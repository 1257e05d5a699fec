/// <summary>
/// Contract for a state, with hooks for entering it, each tick and leaving it.
/// </summary>
public interface IState {
    void OnEnter();
    void Tick();
    void OnExit();
}
