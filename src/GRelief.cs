/*
 * Unity component bound to a GalbeVia.TCube model; Initial must run first, since the top switches
 * test Model's type.
 */
using UnityEngine;

public class GRelief : MonoBehaviour
{
    public int levelConstructObject;
    public bool visible = true;
    public GalbeVia.TCube Model { get; private set; }

    public void Initial(GalbeVia.TCube model)
    {
        Model = model;
        levelConstructObject = model.levelConstructObject;
        visible = true;
    }

	public void SwitchOffTop()
	{
		// Only TWall models forward to WallController; other models ignore the call.
		if (Model is TWall)
			GetComponent<WallController>().SwitchOffTop();
	}

	public void SwitchOnTop()
	{
		if (Model is TWall)
			GetComponent<WallController>().SwitchOnTop();
	}


	public void SwitchVisible(bool active)
    {
        gameObject.SetActive(active);

        // Keeps visible in step with the object's active state.
        visible = active;
    }
}
