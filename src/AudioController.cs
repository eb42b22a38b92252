/*
 * Plays music and sounds through three audio sources on one object created on first use. Two
 * sources take turns as the current music and the fading-out music, so a new theme cross-fades
 * over the old one. The third source plays one-shot sounds.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Background music and sounds. Clips load by name from Resources/Sound.
/// </summary>
public class AudioController : MonoBehaviour
{
    private static AudioController _instance;
    public static AudioController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AudioController").AddComponent<AudioController>();
            }
            return _instance;
        }
    }

    private AudioSource _bgm;
    private AudioSource _oldBgm;
    private AudioSource _sound;
    // The clip that loops once the intro ends, or null.
    private AudioClip _loopClip;

    private void Awake()
    {
        _bgm = gameObject.AddComponent<AudioSource>();
        _oldBgm = gameObject.AddComponent<AudioSource>();
        _sound = gameObject.AddComponent<AudioSource>();
    }

    private void Update()
    {
        // The intro source is not looping, so isPlaying turns false when the intro ends and the
        // waiting loop clip takes over. Clearing _loopClip stops the swap from repeating.
        if (_loopClip != null && !_bgm.isPlaying)
        {
            _bgm.clip = _loopClip;
            _bgm.loop = true;
            _loopClip = null;
            _bgm.Play();
        }
    }

    public void BGMPlay(string clip, float volume, float fadeIn)
    {
        BGMPlay(new string[] { clip }, volume, fadeIn, 0);
    }

    /// <summary>
    /// Plays a theme: with two clips, the first once as an intro, then the second looping.
    /// The music playing before fades out over fadeOut seconds.
    /// </summary>
    public void BGMPlay(string[] clips, float volume, float fadeIn, int fadeOut)
    {
        // Swapping the sources lets the old music fade out on _oldBgm while the new music starts
        // on the freed source. DOKill drops any fade still running on each source.
        AudioSource old = _oldBgm;
        _oldBgm = _bgm;
        _bgm = old;
        _oldBgm.DOKill();
        _oldBgm.DOFade(0, fadeOut).OnComplete(_oldBgm.Stop);

        _bgm.DOKill();
        _bgm.clip = LoadClip(clips[0]);
        _bgm.loop = clips.Length == 1;
        _loopClip = clips.Length > 1 ? LoadClip(clips[1]) : null;
        _bgm.volume = 0;
        _bgm.Play();
        _bgm.DOFade(volume, fadeIn);
    }

    public void BGMStop(float fade)
    {
        // Clearing the waiting loop clip keeps Update from starting the loop again after this fade
        // stops the music.
        _loopClip = null;
        _bgm.DOKill();
        _bgm.DOFade(0, fade).OnComplete(_bgm.Stop);
    }

    public void BGMSetVolume(float volume, float time)
    {
        _bgm.DOKill();
        _bgm.DOFade(volume, time);
    }

    public void SoundPlay(string clip, float volume = 1f, float pitch = 1f, float delay = 0f)
    {
        if (delay > 0)
        {
            // A DefTag timer is never replaced, so each delayed sound is kept. The callback
            // repeats the call with no delay, so the sound plays at once.
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, delay, (a, b) => SoundPlay(clip, volume, pitch));
            return;
        }
        // The pitch is set on the one shared source, so it also applies to one-shots still playing
        // there.
        _sound.pitch = pitch;
        _sound.PlayOneShot(LoadClip(clip), volume);
    }

    private AudioClip LoadClip(string clip)
    {
        return Resources.Load<AudioClip>("Sound/" + clip);
    }
}
