/*
 * A BasicScreen that only exposes one FontController field.
 */
using UnityEngine;

public class HintScreen : BasicScreen
{
	public FontController fontController;
}
