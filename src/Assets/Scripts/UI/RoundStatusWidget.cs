/*
 * Shows a round status message, with an optional second line, and plays a voice clip chosen
 * beforehand by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundStatusWidget : MonoBehaviour
{
	public Text AdditionalText;
	public Animator Animator;
	public AudioSource AudioSource;
	private AudioClip currentClip;
	public AudioClip[] MaleVoiceAudioClips;
	public Text Text;

	public void SetupTexts(string mainText, string additionalText = null)
	{
		Text.text = mainText;
		// Hiding returns early, so the hidden text keeps its old contents.
		if (string.IsNullOrEmpty(additionalText) && AdditionalText.gameObject.activeSelf)
		{
			AdditionalText.gameObject.SetActive(false);
			return;
		}
		else if (!string.IsNullOrEmpty(additionalText) && !AdditionalText.gameObject.activeSelf)
		{
			AdditionalText.gameObject.SetActive(true);
		}

		AdditionalText.text = additionalText;
	}

	/// <summary>
	/// clipIndex must be a valid index into MaleVoiceAudioClips.
	/// </summary>
	public void SetupCurrentSound(int clipIndex)
	{
		currentClip = MaleVoiceAudioClips[clipIndex];
	}

	public void PlayCurrentSound()
	{
		// Until SetupCurrentSound has run, nothing plays.
		if (currentClip != null)
		{
			AudioSource.PlayOneShot(currentClip);
		}
	}
}
