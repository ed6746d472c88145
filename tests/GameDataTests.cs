using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameDataTests {
	[Fact]
	public void AudioPlaysMusicLoopingAtMusicVolumeAndEffectsAtSoundsVolume () {
		File.Delete("PlayerPrefs.json");
		var data = new GameObject("GameData").AddComponent<GameData>();
		data.Music = 0.25f;
		data.Sounds = 0.5f;
		var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.MusicSource = new GameObject("MusicSource").AddComponent<AudioSource>();
		audio.EffectSource = new GameObject("EffectSource").AddComponent<AudioSource>();
		audio.GameMusic = new AudioClip { name = "GameMusic" };
		audio.MoneySound = new AudioClip { name = "MoneySound" };
		var speaker = new StringWriter();
		Console.SetOut(speaker);

		audio.PlayMusic(AudioManager.AmbientMusic.GameMusic);
		audio.PlaySoundEffect(AudioManager.SoundEffects.Money);

		Assert.Equal("[MusicSource] plays GameMusic at volume 0.25, looping" + Environment.NewLine + "[EffectSource] plays MoneySound at volume 0.5" + Environment.NewLine, speaker.ToString());
		Assert.True(audio.MusicSource.isPlaying);
		UnityEngine.Object.Destroy(data.gameObject);
		UnityEngine.Object.Destroy(audio.gameObject);
	}

	[Fact]
	public void SavedUserDataComesBackInAFreshLoad () {
		File.Delete("PlayerPrefs.json");
		var data = new GameObject("GameData").AddComponent<GameData>();
		Assert.Equal("0", data.UserData.OpenBalls);
		data.UserData.Cash = 4321;
		data.UserData.OpenBalls = "0,2";
		data.UserData.UserName = "Ann";
		data.Music = 0.3f;
		data.SaveUserData();
		UnityEngine.Object.Destroy(data.gameObject);

		var loaded = new GameObject("GameData").AddComponent<GameData>();

		Assert.NotSame(data, GameData.instance);
		Assert.Equal((4321, "0,2", "Ann", 0.3f, 1f), (loaded.UserData.Cash, loaded.UserData.OpenBalls, loaded.UserData.UserName, loaded.Music, loaded.Sounds));
		UnityEngine.Object.Destroy(loaded.gameObject);
	}
}
