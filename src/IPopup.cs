/*
 * Operations a popup must provide. ViewManager calls them to show, hide, check and handle Escape.
 */
using UnityEngine;

public interface IPopup
{
	void Show();
	void Hide();
	bool isActive();
  void Back();
}
