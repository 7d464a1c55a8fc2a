/// <summary>What a screen is shown with; each screen that needs more derives its own.</summary>
public class GUI3DScreenParameters
{
}
