/*
 * Popup placement values, passed to SetGravityForPopups in IClientImpl, with explicit numeric
 * values.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public enum Gravity {

		TOP = 48,
		BOTTOM = 80,
		LEFT = 3,
		RIGHT = 5,
		CENTER_HORIZONTAL = 1
	}
}
