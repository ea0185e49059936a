/*
 * Turns off keyboard and controller navigation for the Button on the same GameObject. On each
 * click, the optional clickSound is played through SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class XenoButton : MonoBehaviour
{
    public AudioClip clickSound;
    
    void Awake()
    {
        var button = GetComponent<Button>();

        button.navigation = new Navigation { mode = Navigation.Mode.None };
        button.onClick.AddListener(PlayAudio);
    }

    void PlayAudio()
    {
        if (clickSound) SoundManager.Play(clickSound);
    }
}
