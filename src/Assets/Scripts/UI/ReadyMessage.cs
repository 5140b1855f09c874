/*
 * Plays the audio manager's Cheer effect when PlaySound is called.
 */
using UnityEngine;

public class ReadyMessage : MonoBehaviour
{
    public void PlaySound()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Cheer);
    }
}
