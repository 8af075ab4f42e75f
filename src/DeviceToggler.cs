using UnityEngine;
using System.Collections;

// Handles device-specific behaviors that are necessary for the app to support both desktop and
// mobile devices.
public class DeviceToggler : MonoBehaviour {



	// Behaviors based on the current theoretical device using app
	[SerializeField]		GameObject[]						m_computerOnlyObjects;
	[SerializeField]		MonoBehaviour[]						m_computerOnlyScripts;


	[SerializeField]		GameObject[]						m_mobileOnlyObjects;
	[SerializeField]		MonoBehaviour[]						m_mobileOnlyScripts;



	bool m_isUsingLowEndDevice		= false;


	[SerializeField]		GameObject[]						m_restrictedDeviceDisabledObjects;
	[SerializeField]		MonoBehaviour[]						m_restrictedDeviceDisabledScripts;

	[SerializeField]		GameObject[]						m_restrictedDeviceEnabledObjects;
	[SerializeField]		MonoBehaviour[]						m_restrictedDeviceEnabledScripts;

	// Testing for detection of a low-end device


	private float m_lowFramerateStrikeCount		= 0f;

	public bool IsUsingLowEndDevice					{ get { return m_isUsingLowEndDevice; } }



	// Simple call right away to determine device type
	private void Start() {
		// Mobile objects are always chosen; the computer set is never turned on here.
		ToggleComputerObjects(false);
		ToggleMobileObjects(true);


		// Inches from pixel size and dpi; a dpi of zero divides to infinity, which fails the
		// under-7 test and leaves rotation free.
		float width = Screen.width / Screen.dpi;
		float height = Screen.height / Screen.dpi;
		float diagonal = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));

		// Screens under 7 inches diagonal are locked to portrait; larger ones keep autorotation.
		if (diagonal < 7) {
			Screen.orientation = ScreenOrientation.Portrait;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortraitUpsideDown = false;
		} else {
			//let it rotate...
		}

		StartCoroutine(CheckFramerate());
	}


	// Enables or disables computer-only scripts and objects, and enables or disables the scripts that are for mobile only

	private void ToggleComputerObjects(bool enabled) {
		foreach (GameObject obj in m_computerOnlyObjects) {
			obj.SetActive(enabled);
		}

		foreach (MonoBehaviour script in m_computerOnlyScripts) {
			script.enabled	= enabled;
		}
	}

	private void ToggleMobileObjects(bool enabled) {
		foreach (GameObject obj in m_mobileOnlyObjects) {
			obj.SetActive(enabled);
		}

		foreach (MonoBehaviour script in m_mobileOnlyScripts) {
			script.enabled	= enabled;
		}
	}



	// Every tenth of a second, the app should profile performance and potentially drop graphics quality if performance
	// is lower than expected
	private IEnumerator CheckFramerate() {
		while (!m_isUsingLowEndDevice) {

			// Use smooth delta time to get a more averaged value, since performance may vary from frame to frame:
			// https://docs.unity3d.com/ScriptReference/Time-smoothDeltaTime.html
			// The downside to this is that it's limited by physics time; the physics may be misleading about
			// how many frames are being drawn/processed.
			float framerate = 1f / Time.smoothDeltaTime;


			// Ideal framerate profiling should take into account the extremes of cases: above 40 FPS and below 25 FPS. In
			// between, the request is still being serviced within an acceptable time, but a player may notice lag--that's
			// what we're trying to gauge. To do this, strikes are added or removed from an accumulation, such that after
			// enough checks below 25, the framerate is considered not to be working.
			if (framerate < 25) {
				m_lowFramerateStrikeCount += 1;

				// More than 8 net strikes, nine checks under 25 FPS with no recovery, switches to
				// low-end settings.
				if (m_lowFramerateStrikeCount > 8) {
					UseLowEndDeviceSettings();
				}
			}

			// Remove a fifth of a strike for every acceptable-performance check
			else if (framerate > 40 && m_lowFramerateStrikeCount > 0) {
				// A good check removes a fifth of a strike, so five checks above 40 FPS cancel one
				// slow check.
				m_lowFramerateStrikeCount -= 0.2f;
			}

			// Wait 1/10 second between checks
			yield return new WaitForSeconds(0.1f);
		}
	}


	// Marks the device as low-end, which also ends the framerate check, and swaps the restricted-device
	// objects and scripts.
	private void UseLowEndDeviceSettings() {
		m_isUsingLowEndDevice = true;

		foreach (GameObject obj in m_restrictedDeviceDisabledObjects) {
			obj.SetActive(false);
		}

		foreach (MonoBehaviour script in m_restrictedDeviceDisabledScripts) {
			script.enabled	= false;
		}

		foreach (GameObject obj in m_restrictedDeviceEnabledObjects) {
			obj.SetActive(true);
		}

		foreach (MonoBehaviour script in m_restrictedDeviceEnabledScripts) {
			script.enabled	= true;
		}
	}
}
