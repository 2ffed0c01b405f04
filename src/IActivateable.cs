/// <summary>
/// The entity should implement this interface to be triggered by TriggerActivatable
/// </summary>
public interface IActivateable
{
    /// <summary>
    /// Called by TriggerActivatable when its zone is pulled.
    /// </summary>
    void Activate();
}
