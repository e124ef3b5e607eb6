/// <summary>
/// Contract for wandering behaviour with a separate Begin entry point.
/// </summary>
public interface IWander
{
    void Wander();
    void Begin();
}
