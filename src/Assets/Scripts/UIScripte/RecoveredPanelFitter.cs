/*
 * Defines an empty MonoBehaviour: attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte
{
	public class RecoveredPanelFitter : MonoBehaviour
	{
	}
}
