/*
 * Plays the audio manager's cheer sound each time the title menu is enabled, after the base menu
 * setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TitleScreen : UI_MenuParent {

	protected override void OnEnable ()
	{
		base.OnEnable();
		SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Cheer);
	}

}
