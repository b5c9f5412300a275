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

		/// <summary>
		/// Shows the child panel named after the selected value of its enum, and hides the others.
		/// </summary>
		protected void showPanel(System.Enum selected)
		{
			foreach (System.Enum value in System.Enum.GetValues(selected.GetType()))
			{
				transform.Find(value.ToString()).gameObject.SetActive(value.Equals(selected));
			}
		}
	}
}
