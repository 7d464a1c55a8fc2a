/*
 * Picks background music each frame from the game's state and keeps at most one music channel
 * playing. Update maps TutorialManager, ComicScreen and GameLogic state to a private music state
 * through GetStateFromGameLogic, and SwitchToState stores it and calls UpdatePlayingMusic.
 * UpdatePlayingMusic asks GetMusicIdFromState for a main and loop id pair and cross-fades only
 * when that pair differs from the last one started. StopAllMusic clears that remembered pair, so
 * the next update starts music again. The mainThemePlayed flag makes the MainTheme state open with
 * the home theme instead of the main theme.
 */
using UnityEngine;

public class MusicManagerGame : MonoBehaviour
{
	/// <summary>
	/// States with no case in GetMusicIdFromState, such as PlayingLevelResults, map to no music.
	/// </summary>
	private enum MusicManagerState
	{
		None,
		ComicTheme,
		IntroTheme,
		MainTheme,
		HomeTheme,
		TutorialTheme,
		SelectOpponent,
		PlayingLevel,
		PlayingLevelEnd,
        PlayingLevelResults,
        PlayingLevelEnd_FortressTheme
	}
    
	/// <summary>
	/// Channel returned by the last PlayMusic call; it is faded out before being replaced and set
	/// to null by StopAllMusic.
	/// </summary>
	private SoundChannel	musicChannel;

    /// <summary>
    /// The pair last started; UpdatePlayingMusic compares against it so an unchanged pair never
    /// restarts the track.
    /// </summary>
    private SndIdGame lastMusicMainId = SndIdGame.SND_NONE;
	private SndIdGame lastMusicLoopId = SndIdGame.SND_NONE;

	private MusicManagerState	state = MusicManagerState.None;
	/// <summary>
	/// Set by OnMainThemeFinished or by reaching the campaign selector.
	/// </summary>
	private bool				mainThemePlayed = false;
	//----------------------------------------------------------------------

	private void SwitchToState(MusicManagerState state)
	{
		// Music is only touched on a real change, so calling this every frame with the same state
		// costs nothing.
		if (this.state != state)
		{
			this.state = state;

			UpdatePlayingMusic();
		}
	}

    public void Update()
    {
		switch (state)
		{
			// GetStateFromGameLogic returns the current state for unlisted game states, so this
			// branch waits for the ending track to stop and then moves to the fortress state.
			case MusicManagerState.PlayingLevelEnd:
                // Let the ending music play
				{
					if (GetStateFromGameLogic() == MusicManagerState.PlayingLevelEnd)
					{
						if (!MonoBehaviorSingleton<SoundManager>.Instance.IsPlayingMusic())
							SwitchToState(MusicManagerState.PlayingLevelEnd_FortressTheme);
					}
					else
					{
						SwitchToState(GetStateFromGameLogic());
					}
				}
				break;

            // Stays here until game logic yields a state other than PlayingLevelEnd.
            case MusicManagerState.PlayingLevelEnd_FortressTheme:
		        // Cancels playing transition music - a safeguard
                {
                    if (GetStateFromGameLogic() != MusicManagerState.PlayingLevelEnd)
					{
						SwitchToState(GetStateFromGameLogic());
					}
                }
				break;

			default:
				SwitchToState(GetStateFromGameLogic());
				break;
		}

		// Safeguard
		if (!MonoBehaviorSingleton<SoundManager>.Instance.IsPlayingMusic())
            UpdatePlayingMusic();
	}

    // Called when leaving thea game.
    public void OnApplicationFocus(bool focus)
    {
        if ((Application.platform == RuntimePlatform.Android) && !focus)
        {
            StopAllMusic();
        }
    }

    // Called when leaving the app.
  	public void OnApplicationPause(bool pause) 
  	{
        // Called when the Android home button is pressed, to hide or close the game.
		if ((Application.platform == RuntimePlatform.Android) && pause)
		{
			StopAllMusic();
		}
  	}

    /// <summary>
    /// Resetting both ids makes the next UpdatePlayingMusic see a different pair and start music
    /// again.
    /// </summary>
    private void StopAllMusic()
    {
        MonoBehaviorSingleton<SoundManager>.Instance.StopMusic();

        // Dropping the reference keeps the next switch from fading out a channel that was already
        // stopped.
        musicChannel = null;

        lastMusicMainId = SndIdGame.SND_NONE;
        lastMusicLoopId = SndIdGame.SND_NONE;
    }

	private void UpdatePlayingMusic()
	{
		SndIdGame main;
		SndIdGame loop;

		GetMusicIdFromState(out main, out loop);

		const float FadeTime_Default = 2.0f;
		const float FadeTime_Tutorial = 0f;

		// The comic theme cuts in with a zero fade; every other pair uses two seconds.
		float fadeTime = (main == SndIdGame.SND_MUSIC_COMIC_THEME) ? FadeTime_Tutorial : FadeTime_Default;

		// For example, MainTheme gives (MAIN, HOME) before the main theme has played and (HOME,
		// HOME) after, so the two pairs differ and a call in between cross-fades.
		if (main != lastMusicMainId || loop != lastMusicLoopId)
		{
			if (musicChannel != null)
				musicChannel.FadeOut(fadeTime);

			// With a loop id, PlayMusic gets both ids and OnMainThemeFinished as its callback;
			// without one, only the main id is passed.
			if (loop != SndIdGame.SND_NONE)
                musicChannel = MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic((int)main, (int)loop, 0.0f, OnMainThemeFinished);
			else
                musicChannel = MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic((int)main);
		
			if (musicChannel != null)
				musicChannel.FadeIn(fadeTime);
			
			// Recorded after starting, so the next call with the same pair does nothing.
			lastMusicMainId = main;
			lastMusicLoopId = loop;
		}
	}

	/// <summary>
	/// Only marks the main theme as played if game logic is still in the MainTheme state when the
	/// callback arrives.
	/// </summary>
	private void OnMainThemeFinished()
	{
		if (GetStateFromGameLogic() == MusicManagerState.MainTheme)
			mainThemePlayed = true;
	}

	/// <summary>
	/// The tutorial check comes first, and the comic check sits inside it, so a running comic wins
	/// over both the tutorial and the main states.
	/// </summary>
	private MusicManagerState GetStateFromGameLogic()
	{
		// Because the tutorial can be displayed over many main states, 
		// check for the tutorial before anything else.
		if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive || (GameData.Instance.PlayerData != null) && GameData.Instance.PlayerData.IsStartTutorialFirstStepActive)
		{
			if (ComicScreen.HasStarted && !ComicScreen.HasFinished)
				return MusicManagerState.ComicTheme;
				
            return MusicManagerState.TutorialTheme;
		}
		
		switch (MonoBehaviorSingleton<GameLogic>.Instance.State)
		{
			case GameState.Splash:
				return MusicManagerState.IntroTheme;			
			
			case GameState.Main:
                {
                    MainSubState subState = MonoBehaviorSingleton<GameLogic>.Instance.MainSubState;
                    switch (subState)
                    {
                        // Reaching the campaign selector also marks the main theme as played, so
                        // later Main substates open with the home theme.
                        case MainSubState.CampaignSelector:
							mainThemePlayed = true;
                            return MusicManagerState.HomeTheme;

						default:
							return MusicManagerState.MainTheme;
                    }
                }

			case GameState.PlayingBattle:
                return MusicManagerState.PlayingLevel;

			case GameState.PostEndGame:
                return MusicManagerState.PlayingLevelResults;
			
			default:
                // Unlisted game states keep the current music state, so the music carries on
                // unchanged.
                return state;
		}
	}

	/// <summary>
	/// Both ids default to SND_NONE, so states without a case give a silent pair.
	/// </summary>
	private void GetMusicIdFromState(out SndIdGame main, out SndIdGame loop)
	{
		main = SndIdGame.SND_NONE;
		loop = SndIdGame.SND_NONE;

		switch (state)
		{
			case MusicManagerState.IntroTheme:
				main = SndIdGame.SND_NONE;
				loop = SndIdGame.SND_NONE;
				break;

			case MusicManagerState.ComicTheme:
				main = SndIdGame.SND_MUSIC_COMIC_THEME;
				loop = SndIdGame.SND_NONE;
				break;

			case MusicManagerState.MainTheme:
            case MusicManagerState.PlayingLevelEnd_FortressTheme:
                main = mainThemePlayed ? SndIdGame.SND_MUSIC_HOME_THEME : SndIdGame.SND_MUSIC_MAIN_THEME;
				loop = SndIdGame.SND_MUSIC_HOME_THEME;
				break;

			case MusicManagerState.HomeTheme:
				// The chained assignment sets main and loop to the same id.
				main =
				loop = SndIdGame.SND_MUSIC_HOME_THEME;
				break;

			case MusicManagerState.TutorialTheme:
				main =
				loop = SndIdGame.SND_MUSIC_TUTORIAL_THEME;
				break;
				
			case MusicManagerState.PlayingLevel:
				main =
				loop = SndIdGame.SND_MUSIC_BATTLE_THEME;
				break;
		}
	}
}
