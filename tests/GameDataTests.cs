using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs one at a time; StartTests sets process environment variables that other tests would
/// otherwise see.
/// </summary>
public class GameDataTests {
	[Fact]
	public void AudioPlaysMusicLoopingAtMusicVolumeAndEffectsAtSoundsVolume () {
		var data = Play.Start();
		data.Music = 0.25f;
		data.Sounds = 0.5f;

		AudioManager.instance.PlayMusic(AudioManager.AmbientMusic.GameMusic);
		AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

		// EndsWith because the menu music started by Play.Start is already in the output.
		Assert.EndsWith("[MusicSource] plays GameMusic at volume 0.25, looping" + Environment.NewLine + "[EffectSource] plays MoneySound at volume 0.5" + Environment.NewLine, Play.Output.ToString());
		Assert.True(AudioManager.instance.MusicSource.isPlaying);
	}

	[Fact]
	public void SavedUserDataComesBackInAFreshLoad () {
		var data = Play.Start();
		Assert.Equal("0", data.UserData.OpenBalls);
		data.UserData.Cash = 4321;
		data.UserData.OpenBalls = "0,2";
		data.Music = 0.3f;
		data.SaveUserData();
		// The first GameData must go before the new one is added, so the new one becomes the
		// instance and loads from the save.
		UnityEngine.Object.Destroy(data.gameObject);

		var loaded = new GameObject("GameData").AddComponent<GameData>();

		Assert.Same(loaded, GameData.instance);
		// Sounds was never set, so 1 is the value it comes back with.
		Assert.Equal((4321, "0,2", 0.3f, 1f), (loaded.UserData.Cash, loaded.UserData.OpenBalls, loaded.Music, loaded.Sounds));
	}
}
