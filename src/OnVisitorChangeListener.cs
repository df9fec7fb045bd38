/// <summary>
/// Callback contract with a success flag for activation codes and a registration status code.
/// </summary>
public interface OnVisitorChangeListener
{
    void OnUpdatedActivationCode(bool Success);
    void OnRegistrationCompleted(int StatusCode);
}
