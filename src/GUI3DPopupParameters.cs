/// <summary>What a popup is shown with; each popup that needs more derives its own.</summary>
public class GUI3DPopupParameters
{
}
