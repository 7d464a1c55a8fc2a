/// <summary>A text in which a token is replaced, both written out when the text is.</summary>
public class GUI3DLocalizationReplaceTextProxy
{
	private readonly object source;
	private readonly string token;
	private readonly object replacement;

	public GUI3DLocalizationReplaceTextProxy(object source, string token, object replacement)
	{
		this.source = source;
		this.token = token;
		this.replacement = replacement;
	}

	public override string ToString()
	{
		return source.ToString().Replace(token, replacement.ToString());
	}
}
