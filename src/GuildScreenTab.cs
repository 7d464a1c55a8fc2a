/*
 * Base for guild screen tabs. Show and Hide call OnShow and OnHide only when visibility actually
 * changes, so repeated calls are harmless. Init stores the owning screen and runs OnAwake.
 */
using UnityEngine;

public class GuildScreenTab : MonoBehaviour 
{
	public UnityEngine.UI.Toggle toggle;
	
	protected	GuildScreen			guildScreen;
	protected	bool				visible;
	
	
	public virtual void Awake()
	{	
	}
	
	public void Show()
	{
		gameObject.SetActive( true );

		if( !visible )
		{
			visible = true;
			OnShow();
		}
	}
	
	public void Hide()
	{
		if( visible )
		{
			OnHide();
			visible = false;
		}
		gameObject.SetActive( false );
	}
	
	public void Init(GuildScreen guildScreen)
	{
		this.guildScreen = guildScreen;
		OnAwake();
	}
	
	protected virtual void OnAwake()
	{
	}
	
	protected virtual void OnShow()
	{
	}
	
	protected virtual void OnHide()
	{
	}
}
