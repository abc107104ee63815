using UnityEngine;

namespace UI
{
    public class SoundsController : MonoBehaviour
    {
        public AudioSource menuThemeSource;
        [SerializeField] private AudioSource _uiSource;
        [SerializeField] private AudioSource _wipersSource;
        [SerializeField] private AudioSource _rainSource;
        [SerializeField] private AudioClip _btnClip;
        [SerializeField] private AudioClip _switchClip;

        private void Awake()
        {
            if (menuThemeSource == null && GameCore.CoreObject != null)
            {
                menuThemeSource = GameCore.CoreObject.menuSource;
            }
            SetMusicVol(FileBasedPrefs.GetInt("music_volume", 50));
            SetSoundVol(FileBasedPrefs.GetInt("sound_volume", 50));
        }

        public void PlayBtnSound()
        {
            Play(_uiSource, _btnClip);
        }

        public void PlaySwitchSound()
        {
            Play(_uiSource, _switchClip);
        }

        public void PlayWipersSound()
        {
            _wipersSource.Play();
        }

        public void StopWipersSound()
        {
            _wipersSource.Stop();
        }

        public void PlayRainSound()
        {
            _rainSource.Play();
        }

        public void StopRainSound()
        {
            _rainSource.Stop();
        }

        public void SetMusicVol(int volume)
        {
            if (menuThemeSource != null)
            {
                menuThemeSource.volume = volume / 100f;
            }
        }

        public void SetSoundVol(int volume)
        {
            _uiSource.volume = _wipersSource.volume = _rainSource.volume = volume / 100f;
        }

        private void Play(AudioSource source, AudioClip clip)
        {
            source.clip = clip;
            source.Play();
        }
    }
}
