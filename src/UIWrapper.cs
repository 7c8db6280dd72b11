/*
 * Subclass of UIController that declares no members of its own.
 */
using UnityEngine;

public class UIWrapper : UIController
{
   

}
