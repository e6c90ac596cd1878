using UnityEngine;

/// <summary>
/// The game's audio: the sounds, and the music and the sea's environment loop of the sea area the
/// ship is in. Music plays only while the music setting is on, sounds and the environment only
/// while the sound setting is on.
/// </summary>
public class AudioManager : HESingleton<AudioManager>
{
    [SerializeField] private AudioSource m_MusicSource;
    [SerializeField] private AudioSource m_EnvironmentSource;
    [SerializeField] private AudioSource m_SoundSource;

    private Area m_Area;

    public void PlaySound(NormalSoundType sound)
    {
        if (!GameDataManager.Instance.SoundOn())
        {
            return;
        }
        m_SoundSource.PlayOneShot(Resources.Load<AudioClip>("Audio/Sound/" + sound));
    }

    /// <summary>
    /// Without an area it keeps the last one; before any, it takes the area of the main ship's port.
    /// </summary>
    public void UpdateMusicAndEnvironment(Area area = null)
    {
        if (area != null)
        {
            m_Area = area;
        }
        if (m_Area == null)
        {
            SinglePortConfig port = ConfigLoader.Instance.PortConfig.GetPortConfig(MainShipModel.Instance.MainShipInfo.CurrentPort);
            m_Area = ConfigLoader.Instance.AreaConfig.AreaList[port.area];
        }
        if (GameDataManager.Instance.MusicOn())
        {
            PlayLoop(m_MusicSource, "Audio/Music/Area" + m_Area.areaId);
        }
        if (GameDataManager.Instance.SoundOn())
        {
            PlayLoop(m_EnvironmentSource, "Audio/Environment/Area" + m_Area.areaId);
        }
    }

    public void StopMusic()
    {
        m_MusicSource.Stop();
    }

    public void StopEnvironment()
    {
        m_EnvironmentSource.Stop();
    }

    public void StopSound()
    {
        m_SoundSource.Stop();
    }

    /// <summary>
    /// A loop already playing the clip goes on undisturbed.
    /// </summary>
    private void PlayLoop(AudioSource source, string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (source.isPlaying && source.clip == clip)
        {
            return;
        }
        source.clip = clip;
        source.loop = true;
        source.Play();
    }
}
