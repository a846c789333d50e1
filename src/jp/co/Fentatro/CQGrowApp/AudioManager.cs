/*
 * Builds the game's audio registry in Awake from the Sounds table under Resources/MasterData. SFX
 * rows are registered with SoundManager under their group and mapped from row id to clip name.
 * Sound rows are appended to the connection for their group, which PlaySound later plays by that
 * group name. The static helpers forward playback and volume calls to SoundManager, and PlaySFX
 * goes through the instance to resolve an id.
 */
using System;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	public class AudioManager : SingletonDontDestroyOnLoadMonoBehaviour<AudioManager>
	{
		private Dictionary<int,string> _dicSFX = new Dictionary<int, string>();
		private List<string> _dicSound = new List<string>();

		static readonly string TYPE_SFX = "SFX";
		static readonly string TYPE_SOUND = "Sound";

		void Awake()
		{
			Debug.Log("AudioDataMaster Init.");
			Entity_audio data = Resources.Load("MasterData/Sounds") as Entity_audio;
			foreach(var param in data.sheets[0].list)
			{
				if(param.type == TYPE_SFX)
				{
					if(!SoundManager.GroupNameIsValid(param.group))
					{
						SoundManager.CreateSFXGroup(param.group);
					}
					// A clip that is already known is not loaded again, yet its id is still
					// mapped, so several ids may share one clip.
					if(!SoundManager.ClipNameIsValid(param.clipname))
					{
						AudioClip clip = SoundManager.Load(param.clipname,param.path);
						SoundManager.SaveSFX(SoundManager.Load(param.clipname,param.path), param.group);
					}
					// A repeated id makes Dictionary.Add throw.
					_dicSFX.Add(param.id, param.clipname);
				}
				else if(param.type == TYPE_SOUND)
				{
					AudioClip sound = SoundManager.Load(param.clipname,param.path);
					//曲をBGMとして登録する
					SoundConnection conn = SoundManager.GetSoundConnectionForThisLevel(param.group);//ファイルに繋がりは作られているか？
					AudioClip[] soundsToPlay = null;

					if (conn == null)//繋がりが無ければ、曲を配列に一曲だけ入れる
					{
						soundsToPlay = new AudioClip[1];
						soundsToPlay[0] = sound;
					}
					else//繋がっているなら、繋がってる配列に入れる
					{
						// Example: a group already holding 2 clips gets a 3-element array with the
						// new clip at index 2.
						soundsToPlay = new AudioClip[conn.soundsToPlay.Count + 1];
						conn.soundsToPlay.CopyTo(soundsToPlay);//ファイルに記録されてるサウンドを渡す
						soundsToPlay[conn.soundsToPlay.Count] = sound;//曲を入れる
					}

					conn = new SoundConnection(param.group, soundsToPlay);
					int index = SoundManager.SoundConnectionsContainsThisLevel(param.group);
					// The old connection is removed before the rebuilt one is added, keeping one
					// connection and one _dicSound entry per group.
					if(index != -1)
					{
						SoundManager.RemoveSoundConnectionForLevel(param.group);
						_dicSound.Remove(param.group);
					}

					SoundManager.AddSoundConnection(conn);//繋がりが出来た
					_dicSound.Add(param.group);
				}
			}
		}

		public string getSFX(int no){
			// An unregistered id throws KeyNotFoundException.
			Debug.Log("AudioData No." + no + " clipName:" + _dicSFX[no]);
			return _dicSFX [no];
		}

		public static void PlaySFX(int no){
			SoundManager.PlaySFX(SingletonMonoBehaviour<AudioManager>.Instance.getSFX(no), false);
		}
  
  
		public static void PlaySound(string level){
			SoundManager.PlayConnection(level, false);
			return;
		}
  
		public static void SetVolume(float vol){
			SoundManager.SetVolume (vol);
			return;
		}

		public static void SetVolumeMusic(float vol){
			SoundManager.SetVolumeMusic(vol);
			return;
		}
		
		public static void SetVolumeSFX(float vol){
			SoundManager.SetVolumeSFX(vol);
			return;
		}
	}
}
