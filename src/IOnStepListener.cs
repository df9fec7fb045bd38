/// <summary>
/// Callback contract that reports a new step as a single integer.
/// </summary>
public interface IOnStepListener
{
    void OnNewStep(int step);
}
