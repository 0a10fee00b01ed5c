/*
 * Plays and gates the game's audio through three sources: one for UI effects, one for the music
 * track and one for layered ambience. Two on/off flags, both on after Awake, decide whether play
 * calls do anything, and switching a flag off stops its sources at once. Music changes go through
 * PlayBGM, which restarts only when the clip differs, and PlayBGMByScreen picks the clip for each
 * screen type.
 */
using UnityEngine;

namespace TELVILIO {
    /// <summary>
    /// Class that used to control all SFX and BGM assets
    /// </summary>
    public class SoundController : MonoBehaviour {

        [SerializeField]
        AudioSource _sfxUI;

        [SerializeField]
        AudioSource _bgm;

        [SerializeField]
        AudioSource _ambienceBGM;

        bool _bgmState;
        bool _sfxState;

        void Awake() {
            _bgmState = true;
            _sfxState = true;
        }

        /// <summary>
        /// Turning music back on does not resume it, and sound starts again only on the next
        /// PlayBGM or PlayAmbienceBGM call.
        /// </summary>
        public void SetBGMState(bool state) {
            _bgmState = state;

            if (_bgmState == false) {
                _bgm.Stop();
                _ambienceBGM.Stop();
            }
        }

        public void SetSFXState(bool state) {
            _sfxState = state;
            if (_sfxState == false) {
                _sfxUI.Stop();
            }
        }

        public void PlaySFX(UtilSound.SFXType sfxType) {
            AudioClip clip = UtilSound.GetInstance().GetAudio(sfxType);
            PlaySFX(clip);
        }

        public void PlaySFX(AudioClip clip) {

            if (_sfxState == true && clip != null) {
                // PlayOneShot lets effects overlap on the single source instead of replacing each
                // other.
                _sfxUI.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Match and result screens get silence, and the clip is cleared so that leaving them
        /// restarts the next track from its beginning. Unknown screens fall back to the Pellano
        /// track.
        /// </summary>
        public void PlayBGMByScreen(BaseScreen screen) {
            AudioClip newClip = null;
            if (screen is MatchScreen || screen is ResultScreen) {
                _bgm.Stop();
                _bgm.clip = null;
                return;
            } else if (screen is HomeScreen) {
                newClip = UtilSound.GetInstance().GetBGM(UtilSound.BGMType.Pellano);
            } else if (screen is ShopScreen) {
                newClip = UtilSound.GetInstance().GetBGM(UtilSound.BGMType.Shop);
            } else if (screen is DreamFinalScreen) {
                newClip = UtilSound.GetInstance().GetBGM(UtilSound.BGMType.Intro);
            } else if (screen is WarehouseScreen) {
                newClip = UtilSound.GetInstance().GetBGM(UtilSound.BGMType.Shop);
            } else { // Default BGM
                newClip = UtilSound.GetInstance().GetBGM(UtilSound.BGMType.Pellano);
            }

            // For example, Shop and Warehouse both give the Shop clip, so moving between them
            // keeps the track playing without a restart.
            PlayBGM(newClip);
        }

        public void PlayBGM(AudioClip clip) {
            // With music off the clip is not stored either, so re-enabling music later needs
            // another call.
            if (_bgmState == true && clip != null) {
                // A different clip stops the current one and replaces it, while the same clip is
                // only played again if it had stopped.
                if (clip != _bgm.clip) {
                    _bgm.Stop();
                    _bgm.clip = clip;
                }
                if (_bgm.isPlaying == false) {
                    _bgm.Play();
                }
            }
        }

        public void PlayAmbienceBGM(AudioClip clip) {
            if (_bgmState == true && clip != null) {
                // Ambience uses PlayOneShot, so repeated calls layer clips rather than replace
                // them.
                _ambienceBGM.PlayOneShot(clip);
            }
        }

        public void SetSFXVolume(float volume) {
            _sfxUI.volume = volume;
        }

        public void SetBGMVolume(float volume) {
            // One music volume drives both the track and the ambience source.
            _bgm.volume = volume;
            _ambienceBGM.volume = volume;
        }

        public void PauseSound(bool pause) {
            if (pause == true) {
                _sfxUI.Pause();
                _bgm.Pause();
                _ambienceBGM.Pause();
            }
            else {
                _sfxUI.UnPause();
                _bgm.UnPause();
                _ambienceBGM.UnPause();
            }
        }

        public void StopAllSound() {
            _bgm.Stop();
            _ambienceBGM.Stop();
            _sfxUI.Stop();
        }

        public void StopSFXSound() {
            _sfxUI.Stop();
        }

    }

}
