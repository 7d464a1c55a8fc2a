/// <summary>
/// What a tutorial step does when retried (wire key ActionOnRetry); the values come from the data only.
/// </summary>
public enum TutorialStepActionOnRetry
{
}
