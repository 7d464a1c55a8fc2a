/// <summary>A localized text looked up when it is written out, so it follows the current language.</summary>
public class GUI3DLocalizationTextProxy
{
	private readonly string section;
	private readonly string id;
	private readonly string defaultText;

	public GUI3DLocalizationTextProxy(string section, string id) : this(section, id, null)
	{
	}

	public GUI3DLocalizationTextProxy(string section, string id, string defaultText)
	{
		this.section = section;
		this.id = id;
		this.defaultText = defaultText;
	}

	public override string ToString()
	{
		return GUI3DLocalization.Instance.GetText(section, id, defaultText);
	}

	public static implicit operator string(GUI3DLocalizationTextProxy proxy)
	{
		return proxy == null ? null : proxy.ToString();
	}
}
