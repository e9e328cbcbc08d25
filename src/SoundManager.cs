/*
 * Plays labelled sounds chosen from an inspector-set list. Each request goes either to a dedicated
 * fixed AudioSource or to the next effect source in rotation. PlayEffect also drops repeats of the
 * same label that come within one short interval. Background music runs as a coroutine that cycles
 * through the ambient clips. SetAmbientOnOff pauses and resumes that music or restarts the cycle,
 * depending on the music setting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SoundInfo
{
    public eRESERVED_SOUND Label;
    public AudioClip[] Clips;
    [Range(0.0f, 1.0f)]
    public float volume = 1.0f;
}

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// The minimum time in seconds between two plays of the same label through PlayEffect.
    /// </summary>
    const float effectSoundInterval = 0.0333f;
    [SerializeField]
    private AudioSource[] fixedChannels;
    [SerializeField]
    private AudioSource[] effectChannels;
    /// <summary>
    /// The round-robin index into effectChannels, so overlapping effects use different sources
    /// instead of cutting each other off.
    /// </summary>
    int nextChannel;

    [SerializeField]
    private List<SoundInfo> reservedSoundList;

    bool isAmbientPaused = false;

    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float masterVolume = 1.0f;
    public float MasterVolume { get { return masterVolume; } }

    private Dictionary<eRESERVED_SOUND, float> lastPlayedTimeDict = new Dictionary<eRESERVED_SOUND, float>(10);

    public void Play(eRESERVED_SOUND label, eSOUND_CHANNEL channel = eSOUND_CHANNEL.EFFECT, bool loop = false)
    {
        // With sound off, only the fixed ambient channel may still play.
        if (false == CachedDataManager.IsSoundOn && eSOUND_CHANNEL.FIXED_AMBIENT != channel)
        {
            return;
        }
        SoundInfo soundInfo = reservedSoundList.Find(x => label == x.Label);

        if (null == soundInfo)
        {
            return;
        }
        Play(soundInfo, channel, loop);
    }

    public void PlayEffect(eRESERVED_SOUND label, float multipliedVolumeLevel = 1.0f)
    {
        if (false == CachedDataManager.IsSoundOn)
        {
            return;
        }
        float lastPlayedTime = 0;
        // A label never played reads as time 0, so a first play counts as a repeat if Time.time is
        // still under the interval.
        lastPlayedTimeDict.TryGetValue(label, out lastPlayedTime);
        if((Time.time - lastPlayedTime) < effectSoundInterval)
        {
            return;
        }
        // The time is recorded before the lookup, so a label missing from the list is still
        // throttled.
        lastPlayedTimeDict[label] = Time.time;
        SoundInfo soundInfo = reservedSoundList.Find(x => label == x.Label);

        if (null == soundInfo)
        {
            return;
        }

        Play(soundInfo, eSOUND_CHANNEL.EFFECT, false, multipliedVolumeLevel);
    }

    private void PlayAmbientSounds(eRESERVED_SOUND label, eSOUND_CHANNEL channel)
    {
        if (false == CachedDataManager.IsMusicOn)
        {
            return;
        }
        SoundInfo soundInfo = reservedSoundList.Find(x => label == x.Label);

        if (null == soundInfo)
        {
            return;
        }
        // One loop at a time: a loop already running is replaced, not joined.
        StopAllCoroutines();
        StartCoroutine(PlayAmbientSoundProcess(soundInfo.Clips, channel, soundInfo.volume));
    }

    /// <summary>
    /// Checks once per second and starts the next clip in order when the source is idle, wrapping
    /// to the first; it never ends, so PlayAmbientSounds stops the one before it.
    /// </summary>
    IEnumerator PlayAmbientSoundProcess(AudioClip[] clips, eSOUND_CHANNEL channel, float volume)
    {
        AudioSource source = GetSource(channel);
        int index = 0;

        while (true)
        {
            // The music check stops a new clip starting while the music is off or paused, because
            // a paused source also reports not playing.
            if (false == source.isPlaying && true == CachedDataManager.IsMusicOn)
            {
                if (clips.Length <= index)
                {
                    index = 0;
                }

                Play(clips[index++], channel, volume, false);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    public void Stop(eSOUND_CHANNEL channel)
    {
        AudioSource source = GetSource(channel);
        source.Stop();
    }

    private void Play(SoundInfo soundInfo, eSOUND_CHANNEL channel, bool loop, float multipliedVolumeLevel = 1.0f)
    {
        AudioSource source = GetSource(channel);
        int index = 0;

        if (1 < soundInfo.Clips.Length)
        {
            // Random.Range with integers excludes the upper bound, so any index from 0 to Length -
            // 1 can be picked.
            index = Random.Range(0, soundInfo.Clips.Length);
        }

        source.clip = soundInfo.Clips[index];
        source.volume = masterVolume * soundInfo.volume * multipliedVolumeLevel;
        source.loop = loop;
        source.Play();
    }

    private void Play(AudioClip clip, eSOUND_CHANNEL channel, float volume, bool loop)
    {
        AudioSource source = GetSource(channel);
        source.clip = clip;
        source.volume = masterVolume * volume;
        source.loop = loop;
        source.Play();
    }

    private AudioSource GetSource(eSOUND_CHANNEL channel)
    {
        AudioSource source = effectChannels[0];

        switch (channel)
        {
            case eSOUND_CHANNEL.FIXED_AMBIENT:
                // fixedChannels is indexed by the enum's integer value, so the array must be
                // ordered to match those values.
                source = fixedChannels[(int)eSOUND_CHANNEL.FIXED_AMBIENT];
                break;
            case eSOUND_CHANNEL.FIXED_EXPLOSION:
                source = fixedChannels[(int)eSOUND_CHANNEL.FIXED_EXPLOSION];
                break;
            case eSOUND_CHANNEL.FIXED_HIT:
                source = fixedChannels[(int)eSOUND_CHANNEL.FIXED_HIT];
                break;
            case eSOUND_CHANNEL.FIXED_NEXT:
                source = fixedChannels[(int)eSOUND_CHANNEL.FIXED_NEXT];
                break;
            case eSOUND_CHANNEL.EFFECT:
                // The index wraps after the last source: with 4 sources, the order is 0, 1, 2, 3,
                // 0.
                source = effectChannels[nextChannel++];

                if (effectChannels.Length <= nextChannel)
                {
                    nextChannel = 0;
                }
                break;
            default:
                // An unknown channel falls back to the first effect source.
                Singleton<UIDebugLabel>.Instance.LogWarning("no suitable sound channel");
                break;
        }

        return source;
    }

    public void SetAmbientOnOff()
    {
        AudioSource ambientSource = GetSource(eSOUND_CHANNEL.FIXED_AMBIENT);

        if (true == CachedDataManager.IsMusicOn)
        {
            // A paused loop resumes where it stopped. Otherwise the clip cycle is restarted from
            // its first clip.
            if (true == isAmbientPaused)
            {
                ambientSource.UnPause();
                isAmbientPaused = false;
            }
            else
            {
                PlayAmbientSounds(eRESERVED_SOUND.AMBIENT, eSOUND_CHANNEL.FIXED_AMBIENT);
            }
        }
        else
        {
            // Music turned off while nothing is playing leaves isAmbientPaused false, so turning
            // it back on restarts the clip cycle.
            if(true == ambientSource.isPlaying)
            {
                ambientSource.Pause();
                isAmbientPaused = true;
            }
        }
    }
}
