/*
 * Builds a SoundManager beside a SoundListGame on a reset engine, registers AudioClips of chosen
 * lengths as resources under SoundProp.SOUNDS_PATH, and plays through it while frames run. The
 * tests check that the main theme hands over to a looping home theme with one callback, that a
 * fade-out cancels both, and that paused effects hold while an interface sound finishes.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SoundTests
{
	private static SoundManager NewSoundManager()
	{
		UnityPlayer.Reset();
		GameObject go = new GameObject("SoundManager");
		go.AddComponent<SoundListGame>();
		return go.AddComponent<SoundManager>();
	}

	private static AudioClip RegisterClip(string name, float length)
	{
		AudioClip clip = new AudioClip { name = name, length = length };
		UnityPlayer.RegisterResource(SoundProp.SOUNDS_PATH + name, clip);
		return clip;
	}

	[Fact]
	public void HomeThemeLoopsAfterTheMainThemeEndsAndTheCallbackRunsOnce()
	{
		SoundManager sound = NewSoundManager();
		AudioClip mainTheme = RegisterClip("MainTheme", 2f);
		AudioClip homeTheme = RegisterClip("HomeTheme", 1f);
		int finished = 0;

		// The main theme plays first and the home theme follows; the callback counts how often the
		// handover happens.
		SoundChannel channel = sound.PlayMusic((int)SndIdGame.SND_MUSIC_MAIN_THEME, (int)SndIdGame.SND_MUSIC_HOME_THEME, 0f, () => finished++);
		UnityPlayer.RunFrames(30);

		Assert.Same(mainTheme, channel.PlayingSoundProp.GetAudioClip());
		Assert.Equal(0, finished);

		// The callback must fire within 60 more frames, as the 2-second main theme ends. The next
		// 90 frames show it does not fire again while the home theme loops.
		Assert.True(UnityPlayer.RunUntil(() => finished > 0, 60));
		UnityPlayer.RunFrames(90);

		Assert.Equal(1, finished);
		Assert.True(sound.IsPlayingMusic());
		Assert.Same(homeTheme, channel.PlayingSoundProp.GetAudioClip());
	}

	[Fact]
	public void FadingOutTheMainThemeDropsTheLoopAndItsCallback()
	{
		SoundManager sound = NewSoundManager();
		// Only MainTheme is registered; the 2-second fade outlasts the 0.5-second clip, and
		// neither the loop nor the callback follows.
		RegisterClip("MainTheme", 0.5f);
		bool finished = false;

		SoundChannel channel = sound.PlayMusic((int)SndIdGame.SND_MUSIC_MAIN_THEME, (int)SndIdGame.SND_MUSIC_HOME_THEME, 0f, () => finished = true);
		channel.FadeOut(2f);
		UnityPlayer.RunFrames(90);

		Assert.False(finished);
		Assert.False(sound.IsPlayingMusic());
		Assert.Null(channel.PlayingSoundProp);
	}

	[Fact]
	public void PausedEffectsWaitWhileInterfaceSoundsPlayOn()
	{
		SoundManager sound = NewSoundManager();
		RegisterClip("GearUpgrade_Success", 1f);
		RegisterClip("Click", 1f);

		// The xp loop is played under its other name, as the power-up screen does.
		SoundChannel xpLoop = sound.PlayFx(SndIdGame.SND_XP_LOOP);
		SoundChannel effect = sound.PlayFx(SndIdGame.SND_GEAR_UPGRADE_SUCCESS);
		SoundChannel click = sound.PlayGui(SndIdGame.SND_POP_UP_IN);
		// Pauses effect channels only, so the 1-second click ends within 60 frames while the
		// paused effect keeps its prop.
		sound.PauseAllFx();
		UnityPlayer.RunFrames(60);

		Assert.NotNull(xpLoop);
		Assert.NotNull(effect.PlayingSoundProp);
		Assert.Null(click.PlayingSoundProp);

		// Once resumed, the 1-second effect finishes within 60 frames, while the xp loop keeps
		// playing.
		sound.ResumeAllFx();
		UnityPlayer.RunFrames(60);

		Assert.Null(effect.PlayingSoundProp);
		Assert.NotNull(xpLoop.PlayingSoundProp);
	}
}
