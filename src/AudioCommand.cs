/*
 * Plays the game's music and sound effects through two looping AudioSources that crossfade between
 * tracks. PlayMusic either starts a fade with LoadMusic or, while a fade is running, queues the
 * track name for Update to start later. Update eases the current volumes toward their targets,
 * swaps the sources when a fade finishes, and moves battle music to ambient and ambient to silence
 * over time. PlayUI and PlayEffect play one-shot clips at volumes scaled by the user's sound
 * setting.
 */
using UnityEngine;

[System.Serializable]
public class AudioCommand : MonoBehaviour
{
	/// <summary>
	/// Seconds the battle track has been the primary clip; PlayMusic("Battle") resets it.
	/// </summary>
	private float BattleTimer;
	private float AmbientTimer;
	/// <summary>
	/// True from LoadMusic until Update swaps the sources; while it is set, PlayMusic queues
	/// requests instead of starting them.
	/// </summary>
	private bool Transition = false;
	/// <summary>
	/// "None" means nothing is queued. Only one request is held, so a later request replaces an
	/// earlier one.
	/// </summary>
	private string LoadedClip = "None";
	
	private float PrevTime = 0;
	
	private AudioSource PrimaryMusic;
	private AudioSource SecondaryMusic;
	
	/// <summary>
	/// Each source has a target volume (PrimaryVolume, SecondaryVolume) and a current volume that
	/// eases toward the target every frame (the Temp fields).
	/// </summary>
	private float PrimaryVolume = 0;
	private float PrimaryTempVolume = 0;
	
	private float SecondaryVolume = 0;
	private float SecondaryTempVolume = 0;
	
	private AudioClip MenuMusic;

	
	private AudioClip AmbientMusic;
	private AudioClip BattleMusic;
	private AudioClip UIClickDown;
	private AudioClip UIClickUp;
	
	private AudioClip TreeHit;
	private AudioClip RockHit;
	private AudioClip PlaceBuild;
	private AudioClip BuildDeath;
	private AudioClip TroopHit;
	private AudioClip TroopDeath;
	private AudioClip EnemyDeath;
	private AudioClip Victory;
	private AudioClip Defeat;
	private AudioClip Warning;
	
	public virtual void  Awake (){
		// Two sources are needed so the new track can fade in while the old one fades out.
		PrimaryMusic = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		SecondaryMusic = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		PrimaryMusic.volume = 0;
		PrimaryVolume = 0;
		PrimaryTempVolume = 0;
		SecondaryMusic.volume = 0;
		SecondaryVolume = 0;
		SecondaryTempVolume = 0;
		PrimaryMusic.loop = true;
		SecondaryMusic.loop = true;
		LoadClips();
	}
	
	
	public virtual void  LoadClips (){
		MenuMusic =  (AudioClip) Resources.Load("Audio/Music/FK Theme (Menu)", typeof(AudioClip));
		AmbientMusic =  (AudioClip) Resources.Load("Audio/Music/FK Theme (Ambient)", typeof(AudioClip));
		BattleMusic =  (AudioClip) Resources.Load("Audio/Music/FK Theme (Battle)", typeof(AudioClip));
		UIClickDown =  (AudioClip) Resources.Load("Audio/Effects/UI/ClickDown", typeof(AudioClip));
		UIClickUp =  (AudioClip) Resources.Load("Audio/Effects/UI/ClickUp", typeof(AudioClip));
		TreeHit =  (AudioClip) Resources.Load("Audio/Effects/Enviroment/Wood Chop", typeof(AudioClip));
		RockHit =  (AudioClip) Resources.Load("Audio/Effects/Enviroment/Stone Pickaxe", typeof(AudioClip));
		PlaceBuild =  (AudioClip) Resources.Load("Audio/Effects/Buildings/Thud", typeof(AudioClip));
		BuildDeath =  (AudioClip) Resources.Load("Audio/Effects/Buildings/Building Collapse", typeof(AudioClip));
		TroopHit =  (AudioClip) Resources.Load("Audio/Effects/Units/Sword Clash", typeof(AudioClip));
		TroopDeath =  (AudioClip) Resources.Load("Audio/Effects/Units/Blood Squelch", typeof(AudioClip));
		EnemyDeath =  (AudioClip) Resources.Load("Audio/Effects/Units/Goblin Death", typeof(AudioClip));
		Victory =  (AudioClip) Resources.Load("Audio/Effects/Other/Victory", typeof(AudioClip));
		Defeat =  (AudioClip) Resources.Load("Audio/Effects/Other/Defeat", typeof(AudioClip));
		Warning =  (AudioClip) Resources.Load("Audio/Effects/Other/Warning", typeof(AudioClip));
	}
	
	public virtual void Update ()
	{
		// Match volume to other
		PrimaryTempVolume = Mathf.Lerp(PrimaryTempVolume, PrimaryVolume, Time.deltaTime * 0.5f);
		SecondaryTempVolume = Mathf.Lerp(SecondaryTempVolume, SecondaryVolume, Time.deltaTime * 0.5f);
		// The fade counts as finished once the secondary's current volume is within 0.05 of its
		// target. For a target of 1, 0.96 finishes it and 0.94 does not. The secondary's clip,
		// position and volume then move to the primary, so the primary always holds the current
		// track.
		if (SecondaryMusic.isPlaying && !((SecondaryVolume - SecondaryTempVolume) >= 0.05f))
		{
			PrimaryVolume = SecondaryVolume;
			SecondaryVolume = 0;
			SecondaryTempVolume = 0;
			PrimaryTempVolume = PrimaryVolume;
			PrimaryMusic.clip = SecondaryMusic.clip;
			PrimaryMusic.timeSamples = SecondaryMusic.timeSamples;
			SecondaryMusic.Stop();
			PrimaryMusic.Play();
			Transition = false;
		}
		if (PrimaryMusic.clip == BattleMusic)
		{
			BattleTimer += Time.deltaTime;
			// After 5 seconds of battle music, ambient music is requested unless it is already
			// fading in.
			if ((BattleTimer > 5) && SecondaryMusic.clip != AmbientMusic)
			{
				PlayMusic("Ambient");
			}
		}
		if (PrimaryMusic.clip == AmbientMusic)
		{
			AmbientTimer += Time.deltaTime;
			// After 20 seconds of ambient music, the primary fades to silence. A new ambient
			// request resets the timer.
			if (AmbientTimer > 20)
			{
				PrimaryVolume = 0;
			}
		}
		// A queued request runs only once the secondary has stopped, which happens after the swap
		// above.
		if (LoadedClip != "None" && !SecondaryMusic.isPlaying)
		{
			PlayMusic(LoadedClip);
			LoadedClip = "None";
		}
		// The user setting is divided by 10, so a setting of 10 gives full volume and 5 gives
		// half.
		PrimaryMusic.volume = PrimaryTempVolume * (Arc.DataCommand.UserMusic / 10f);
		SecondaryMusic.volume = SecondaryTempVolume * (Arc.DataCommand.UserMusic / 10f);
	}
	
	
	public virtual void  LoadMusic ( AudioClip SentClip   ){
		// Matches the length and timing
		Transition = true;
		SecondaryTempVolume = 0;
		SecondaryMusic.clip = SentClip;
		// Starting at the primary's sample position keeps the two tracks aligned during the
		// crossfade.
		SecondaryMusic.timeSamples = PrimaryMusic.timeSamples;
		SecondaryMusic.Play();
		// Switch the clips and fade to new clip
		PrimaryVolume = 0;
		SecondaryVolume = 1;
	}
	
	public virtual void  PlayMusic ( string SentType   ){
		switch (SentType) {
		// Unlike the other cases, a menu request restarts the fade even when the menu track is
		// already playing.
		case "Menu": if (Transition == false) {LoadMusic(MenuMusic);} else {LoadedClip = "Menu";} break;
		case "Ambient": AmbientTimer = 0;
			if (PrimaryMusic.clip != AmbientMusic) 
				{if (Transition == false) {LoadMusic(AmbientMusic);} else {LoadedClip = "Ambient";}} 
			break;
		case "Battle": BattleTimer = 0;
			if (PrimaryMusic.clip != BattleMusic) 
				{ if (Transition == false) {LoadMusic(BattleMusic);} else {LoadedClip = "Battle";}} 
			break;
		}
	}
	
	public virtual void  PlayUI ( string SentType , string SentName  ){
		AudioClip SoundClip = null;
		float Volume = 1.0f;
		switch (SentType) {
		case "Button":
			switch (SentName) {
			case "Press": Volume = 0.5f; SoundClip = UIClickDown; break;
			case "Release": Volume = 0.25f; SoundClip = UIClickUp; break;
			}
			break;
		case "Sub":
			switch (SentName) {
			case "Press": Volume = 0.5f; SoundClip = UIClickDown; break;
			case "Release": Volume = 0.25f; SoundClip = UIClickUp; break;
			}
			break;
		case "Game":
			switch (SentName) {
			case "Victory": Volume = 0.5f; SoundClip = Victory; break;
			case "Defeat": Volume = 0.5f; SoundClip = Defeat; break;
			case "Warning": Volume = 1.0f; SoundClip = Warning; break;
			}
			break;
		}
		// PlayUI plays its clips at the origin.
		AudioSource.PlayClipAtPoint(SoundClip, Vector3.zero , Volume * (Arc.DataCommand.UserSound / 10f));
	}
	
	public virtual void  PlayEffect ( Vector2 SentPos  , string SentType , string SentName  ){
		// Sounds are skipped if the last call was under 0.01 seconds ago. PrevTime updates on
		// every call, even skipped ones, and Time.time does not change within a frame, so only the
		// first call in each frame can play.
		if ((Time.time - PrevTime) > 0.01f)
		{
			AudioClip SoundClip = null;
			float Volume = 1.0f;
			switch (SentType) {
			case "Enviroment":
				switch (SentName) {
				case "TreeHit": Volume = 0.125f; SoundClip = TreeHit; break;
				case "RockHit": Volume = 0.125f; SoundClip = RockHit; break;
				}
				break;
			case "Building":
				switch (SentName) {
				case "PlaceBuild": Volume = 0.5f; SoundClip = PlaceBuild; break;
				case "BuildDeath": Volume = 0.5f; SoundClip = BuildDeath; break;
				}
				break;
			case "Unit":
				switch (SentName) {
				case "TroopHit": Volume = 0.5f; SoundClip = TroopHit; break;
				case "TroopDeath": Volume = 0.5f; SoundClip = TroopDeath; break;
				case "EnemyDeath": Volume = 0.5f; SoundClip = EnemyDeath; break;
				}
				break;
			}
			// The volume is jittered by up to ±0.15 and then reduced as the camera zooms out. With
			// orthographicSize 70, min(50,100)/100 = 0.5 halves it. At 120 or more the sound is
			// silent, and below 20 the factor goes above 1.
			AudioSource.PlayClipAtPoint(SoundClip, SentPos , (Volume + Random.Range(-0.15f, 0.15f)) * (Arc.DataCommand.UserSound / 10f) * (1.0f - Mathf.Min(Arc.CameraControl.MainCam.orthographicSize - 20.0f, 100.0f) / 100.0f)); 
		}
		PrevTime = Time.time;
	}
}
