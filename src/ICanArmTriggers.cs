/// <summary>
/// Contract for any object that offers a parameterless ArmTriggers action.
/// </summary>
public interface ICanArmTriggers
{
	void ArmTriggers();
} // ICanArmTriggers
