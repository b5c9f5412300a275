using UnityEngine;

namespace JalreTo
{
	public class PopupManager : MonoBehaviour
	{
		public static PopupManager instance;
		private Popup[] popups;

		void Awake()
		{
			instance = this;
			// Collected before the popups' own Awake hides them, which would hide them from this
			// search.
			popups = GetComponentsInChildren<Popup>();
		}

		public T showPopup<T>() where T : Popup
		{
			foreach (Popup popup in popups)
			{
				if (popup is T)
				{
					popup.show();
					return (T)popup;
				}
			}
			return null;
		}
	}
}
