/// <summary>
/// Marks the modifiers that change the move speed; entering one ends the others.
/// </summary>
public interface IPlayControlModifierSpeed
{
}
