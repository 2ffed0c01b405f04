/// <summary>
/// Contract for objects that can be broken, with a CanBreakBySuper query.
/// </summary>
public interface IBreakable
{
    bool CanBreakBySuper();

    void Break();
}
