/*
 * Operations a screen view must provide for ViewManager: show, hide, active check, back handling
 * and content refresh.
 */
using UnityEngine;

public interface IView
{
  void Show();
	void Hide();
	bool isActive();
  void Back();
  void RefreshContent();
}
