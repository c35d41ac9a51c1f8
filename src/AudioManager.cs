/*
 * Plays game sound effects and mutes or unmutes the background music, storing both settings in
 * PlayerPrefs under "MusicOn" and "BGMOn" so they persist between sessions. MusicToggle gates
 * every effect method, while BGMToggle only controls the BGM source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {
    public List<AudioClip> moveSoundEffects;
    public AudioClip undoSoundEffect;
    public AudioClip wrongSoundEffect;
    public AudioClip rightSoundEffect;
    public AudioClip combineSoundEffect;
    public GameObject BGM;
    
    private AudioSource soundEffectSource;
    public GameObject MusicObj;
    public GameObject BGMObj;
    private Toggle MusicToggle;
    private Toggle BGMToggle;

    private void Awake() {
        soundEffectSource = GetComponent<AudioSource>();
        MusicToggle = MusicObj.GetComponent<Toggle>();
        BGMToggle = BGMObj.GetComponent<Toggle>();
        // A missing key defaults to 1, so both settings start on for a new player, and any stored
        // nonzero value counts as on.
        MusicToggle.isOn = PlayerPrefs.GetInt("MusicOn", 1) == 0 ? false : true;
        BGMToggle.isOn = PlayerPrefs.GetInt("BGMOn", 1) == 0 ? false : true;
        BGM.GetComponent<AudioSource>().mute = !BGMToggle.isOn;
    }

    public void playMoveSoundEffect() {
        if (!MusicToggle.isOn)
        {
            return;
        }
        // Picks one of the move clips at random on each call and plays it at twice the normal
        // volume scale.
        AudioClip ac = moveSoundEffects[RandomManager.getInt(0, moveSoundEffects.Count)];
        soundEffectSource.PlayOneShot(ac, 2);
    }

    public void playUndoSoundEffect() {
        if (!MusicToggle.isOn)
        {
            return;
        }
        soundEffectSource.PlayOneShot(undoSoundEffect);
    }

    public void ChangeBGM()
    {
        // Reads the toggle's current state instead of a passed value, so the call has to come
        // after the toggle has changed.
        BGM.GetComponent<AudioSource>().mute = !(BGMToggle.isOn);
        PlayerPrefs.SetInt("BGMOn", BGMToggle.isOn ? 1 : 0);
    }

    public void ChangeMusic()
    {
        // Only stores the setting, because the play methods check MusicToggle directly on every
        // call.
        PlayerPrefs.SetInt("MusicOn", MusicToggle.isOn ? 1 : 0);
    }

    public void playWrongSoundEffect() {
        if (!MusicToggle.isOn)
        {
            return;
        }
        soundEffectSource.PlayOneShot(wrongSoundEffect);
    }

    public void playRightSoundEffect() {
        if (!MusicToggle.isOn)
        {
            return;
        }
        soundEffectSource.PlayOneShot(rightSoundEffect);
    }

    public void playCombineSoundEffect()
    {
        if (!MusicToggle.isOn)
        {
            return;
        }
        soundEffectSource.PlayOneShot(combineSoundEffect);
    }
}
