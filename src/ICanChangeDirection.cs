/// <summary>
/// Contract for any object that offers a parameterless ChangeDirection action.
/// </summary>
public interface ICanChangeDirection
{
	void ChangeDirection();
} // ICanChangeDirection
