/// <summary>A number written in the current language's format when the text is.</summary>
public class GUI3DLocalizationNumberFormatProxy
{
	private readonly int value;
	private readonly GUI3DLocalizationNumberFormat format;

	public GUI3DLocalizationNumberFormatProxy(int value, GUI3DLocalizationNumberFormat format)
	{
		this.value = value;
		this.format = format;
	}

	public override string ToString()
	{
		return GUI3DLocalization.Instance.FormatNumber(value, format);
	}
}
