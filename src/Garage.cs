/*
 * Declares a plain holder of five integer robot part fields, and a garage model whose four IModel
 * members all do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

	public class RobotSet
	{
		public int body;
		public int leftArm;
		public int legs;
		public int rightArm;
		public int skin;
	}

public class Garage : IModel
{
    public Garage()
    {
    }

    #region IModel Members

    public void Heave()
    {
    }

    public void Initial(ref IBuffer buffer)
    {
    }

    public void Launch()
    {
    }

    public void SetActive(bool active)
    {
    }

    #endregion
}
