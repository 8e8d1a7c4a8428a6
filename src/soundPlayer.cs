using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns a fixed pool of AudioSource channels created at startup; every play call takes the first
/// idle channel, so when all sfxChannels are busy a new sound is silently dropped.
/// </summary>
public class soundPlayer : MonoBehaviour {

	// This script contains and handeles all the different SFX and music our application supports.
	// Also contains a generic method of playback.

	// Singletonic structure.
	public static soundPlayer instance; // Singleton

	// DEFAULT
	public audioSettings defaultSettings;

	// Polyphony limitator
	public int sfxChannels = 24;

	// We keep a list of our different audio sources to use this as channels.
	public List<AudioSource> channels = new List<AudioSource>();
	/// <summary>
	/// Stays -1 until a music clip has been played through an isMusic overload; changeMusic indexes
	/// channels with it, so calling that first throws an out-of-range error.
	/// </summary>
	private int musicChannelID = -1;

	void Start () {
		// The instance is only assigned in Start, so other scripts calling soundPlayer.instance
		// during their own Awake will see null.
		instance = this;
		DontDestroyOnLoad(this);
		setupChannels();
	}
	
	// SETUP
	private void setupChannels(){
		// Channel count is fixed here; changing sfxChannels after Start has no effect on the pool.
		for(int i = 0; i < sfxChannels; i++){

			GameObject channel = new GameObject(); // Creating a channel by hand.
			AudioSource audioComp = channel.AddComponent<AudioSource>(); // Adding that audio source.

			channel.transform.parent = this.gameObject.transform;
			channel.transform.position = new Vector3(0,0,0);

			channel.name = "SFX_channel_"+i;

			// Using the default settings we asign the different properties.
			audioComp.clip = defaultSettings._clip;
			audioComp.bypassEffects = defaultSettings._bypass;
			audioComp.loop = defaultSettings._loop;
			audioComp.priority = defaultSettings._priority;
			audioComp.volume = defaultSettings._volume;
			audioComp.pitch = defaultSettings._pitch;
			audioComp.dopplerLevel = defaultSettings._doppler;
			audioComp.rolloffMode = defaultSettings._rolloff;
			audioComp.minDistance = defaultSettings._minDistance;
			audioComp.panLevel = defaultSettings._panLevel;
			audioComp.spread = defaultSettings._spread;
			audioComp.maxDistance = defaultSettings._maxDistance;
			audioComp.pan = defaultSettings._2Dpan;
			// Channels must stay silent until playSound picks them, otherwise the default clip
			// would play on load.
			audioComp.playOnAwake = false;

			//At this point the channel is fully set up, so we add it to the channel List.
			channels.Add(audioComp); 
			
		}
	}

	// PLAYBACK

	// Overload 1
	public void playSound(AudioClip clip,audioSettings settings,Vector3 _position){

		// If no specific settings are assigned, use the default ones.
		if(settings == null){
			settings = defaultSettings;
		}

		// If no position is assigned, it'll be player's position.
		if(_position == Vector3.zero){

			// Checks if we have current player. If not, then position defaults to an arbitrary point.

			if(SparkleController.currentPlayer){
				_position = SparkleController.currentPlayer.transform.position; 
			}else{
				_position = Vector3.zero; //Arbitrary
			}
		}

		// Having a clip assigned to play, we take that clip and pass it through our channels' list until we find an available channel to assign the clip to the audio source and play it.

		foreach(AudioSource channel in channels){

			// We check if every channel currently has a clip playing. Availability filter.
			if(!channel.isPlaying){

				// We want to be sure that the channel has no other script attached to it to change volume with timeScale, in case previous sfx was a loop sound.
				TMP_realitimeVolumeAdjust RTVA = channel.gameObject.GetComponent<TMP_realitimeVolumeAdjust>();
				if(RTVA!=null){
					Destroy(RTVA);
				}

				// We got a channel that is available, so we select it and continue.
				channel.clip = clip;
				channel.bypassEffects = settings._bypass;
				channel.loop = settings._loop;
				channel.priority = settings._priority;
				// Final volume is clip volume times the global setting, e.g. 0.8 * 0.5 gives 0.4.
				channel.volume = settings._volume*SparkleSettingsManager.instance.currentSettings.volume;
				channel.pitch = settings._pitch;
				channel.dopplerLevel = settings._doppler;
				channel.rolloffMode = settings._rolloff;
				channel.minDistance = settings._minDistance;
				channel.panLevel = settings._panLevel;
				channel.spread = settings._spread;
				channel.maxDistance = settings._maxDistance;
				channel.pan = settings._2Dpan;
				channel.gameObject.transform.position = _position;

				// We check if channel is enabled. If not, we enabled it for the playback.
				if(!channel.enabled){
					channel.enabled = true;
				}

				channel.Play();

				// Only the first idle channel is used; without the break one clip would play on
				// every idle channel.
				break;
			}
		}
	}

	// Overload 2

	public void playSound(AudioClip clip,audioSettings settings,Vector3 _position,bool isMusic){
		
		if(settings == null){
			settings = defaultSettings;
		}
		
		if(_position == Vector3.zero){
			
			if(SparkleController.currentPlayer){
				_position = SparkleController.currentPlayer.transform.position; 
			}else{
				_position = Vector3.zero;
			}
		}

		foreach(AudioSource channel in channels){
			if(!channel.isPlaying){

				TMP_realitimeVolumeAdjust RTVA = channel.gameObject.GetComponent<TMP_realitimeVolumeAdjust>();
				if(RTVA!=null){
					Destroy(RTVA);
				}
				
				channel.clip = clip;
				channel.bypassEffects = settings._bypass;
				channel.loop = settings._loop;
				channel.priority = settings._priority;

				// Music always loops regardless of settings._loop, and its channel index is
				// remembered for changeMusic.
				if(isMusic){
					channel.loop = true;
					channel.volume = settings._volume*SparkleSettingsManager.instance.currentSettings.volume;

					// If we just started playing a song, we keep a reference to the music channel id so we can stop it when we want for transitioning.
					musicChannelID = channels.IndexOf(channel);

				}else{
					channel.volume = settings._volume*SparkleSettingsManager.instance.currentSettings.volume;
				}

				channel.pitch = settings._pitch;
				channel.dopplerLevel = settings._doppler;
				channel.rolloffMode = settings._rolloff;
				channel.minDistance = settings._minDistance;
				channel.panLevel = settings._panLevel;
				channel.spread = settings._spread;
				channel.maxDistance = settings._maxDistance;
				channel.pan = settings._2Dpan;
				channel.gameObject.transform.position = _position;

				channel.Play();

				break;
			}
		}
	}

	// Overload 3
	public void playSound(AudioClip clip,audioSettings settings,Vector3 _position,bool isMusic,bool realtime){
		
		if(settings == null){
			settings = defaultSettings;
		}
		
		if(_position == Vector3.zero){
			
			if(SparkleController.currentPlayer){
				_position = SparkleController.currentPlayer.transform.position; 
			}else{
				_position = Vector3.zero;
			}
		}
		
		foreach(AudioSource channel in channels){
			if(!channel.isPlaying){
				
				channel.clip = clip;
				channel.bypassEffects = settings._bypass;
				channel.loop = settings._loop;
				channel.priority = settings._priority;
				
				if(isMusic){
					channel.loop = true;
					channel.volume = settings._volume*SparkleSettingsManager.instance.currentSettings.volume;
					
					// If we just started playing a song, we keep a reference to the music channel id so we can stop it when we want for transitioning.
					musicChannelID = channels.IndexOf(channel);
					
				}else{
					channel.volume = settings._volume*SparkleSettingsManager.instance.currentSettings.volume;
				}
				
				channel.pitch = settings._pitch;
				channel.dopplerLevel = settings._doppler;
				channel.rolloffMode = settings._rolloff;
				channel.minDistance = settings._minDistance;
				channel.panLevel = settings._panLevel;
				channel.spread = settings._spread;
				channel.maxDistance = settings._maxDistance;
				channel.pan = settings._2Dpan;
				channel.gameObject.transform.position = _position;
				
				channel.Play();

				// The adjuster is attached after Play and tagged Music or SFX; without realtime
				// any stale adjuster is removed instead.
				if(realtime){
					TMP_realitimeVolumeAdjust RTVA = channel.gameObject.GetComponent<TMP_realitimeVolumeAdjust>();
					if(RTVA==null){
						RTVA = channel.gameObject.AddComponent<TMP_realitimeVolumeAdjust>();
					}
					if(isMusic){
						RTVA._type = audioSourceType.Music;
					}else{
						RTVA._type = audioSourceType.SFX;
					}
				}else{
					TMP_realitimeVolumeAdjust RTVA = channel.gameObject.GetComponent<TMP_realitimeVolumeAdjust>();
					if(RTVA!=null){
						Destroy(RTVA);
					}
				}
				
				break;
			}
		}
	}

	/// <summary>
	/// Stops every channel holding this clip, including idle ones, since the clip reference stays
	/// after playback ends.
	/// </summary>
	public void stopSound(AudioClip clip){

		// Sometimes we'll need to stop sounds in the middle of their process.
		// Most complex things sounds will have music clips as well with lots of sfx.

		// We go through our channel list and find a channel contaiing the clip that wants to be stoped and then we stop it.
		foreach(AudioSource channel in channels){
			if(channel.clip == clip){
				channel.Stop();
			}
		}
	}

	/// <summary>
	/// Only the first channel playing the clip is faded; other channels with the same clip keep
	/// playing.
	/// </summary>
	public void stopSoundSmoothly(AudioClip clip){

		AudioSource channel = null;
		
		// We go through our channel list and find a channel contaiing the clip that wants to be stoped and then we stop it.
		foreach(AudioSource chn in channels){
			if(chn.clip == clip && chn.isPlaying){
				channel = chn;
				break;
			}
		}

		if(channel!=null){
			StartCoroutine(stoppingSound(clip,channel));
		}
	}
	
	private IEnumerator stoppingSound(AudioClip clip, AudioSource source){

		// We want to be sure that the channel has no other script attached to it to change volume with timeScale, in case previous sfx was a loop sound.
		TMP_realitimeVolumeAdjust RTVA = source.gameObject.GetComponent<TMP_realitimeVolumeAdjust>();
		if(RTVA!=null){
			Destroy(RTVA);
		}
		
		// Fades at 0.5 per second, so a channel at volume 1 goes silent in about 2 seconds; the
		// volume is not restored afterwards, but the next playSound sets it again.
		while(source.volume > 0){
			source.volume -= 0.5f * Time.deltaTime;
			yield return null;
		}
		
		source.Stop();
	}

	public void changeMusic(AudioClip music){
		// Fades whatever clip is on the remembered music channel, then starts the new track on a
		// free channel, so both overlap during the fade.
		stopSoundSmoothly(channels[musicChannelID].audio.clip); // Temporal
		playSound(music,defaultSettings,Vector3.zero,true);
	}

	/// <summary>
	/// Only looping channels are affected, which includes every music channel.
	/// </summary>
	public void adjustingVolume(float v){
		// For fading out sounds.
		foreach(AudioSource channel in channels){
			if(channel.loop){
				channel.volume = v;
			}
		}
	}

}
