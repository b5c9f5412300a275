using UnityEngine;

namespace JalreTo
{
	/// <summary>
	/// A popup hides itself when the scene loads and is shown by PopupManager.
	/// </summary>
	public class Popup : MonoBehaviour
	{
		protected virtual void Awake()
		{
			gameObject.SetActive(false);
		}

		protected virtual void onShow()
		{
		}

		public void show()
		{
			gameObject.SetActive(true);
			onShow();
		}

		public void hide()
		{
			gameObject.SetActive(false);
		}
	}
}
