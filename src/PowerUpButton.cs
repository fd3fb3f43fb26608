/*
 * Unity button component that passes its integer type to OnButtonClick when clicked; its virtual
 * amount and availability hooks default to zero and false.
 */
using UnityEngine;
using System;

public class PowerUpButton : MonoBehaviour
{
    public int type;
	/// <summary>
	/// Starts as an empty lambda so ButtonClick can run before any handler is assigned.
	/// </summary>
	public Action<int> OnButtonClick = (int a) => {};

	public virtual void ButtonClick() {
		OnButtonClick(type);
	} 
	

    public virtual int GetPowerUpType()
    {
        return type;
    }

    public virtual int Amount()
    {
        return 0;
    }

    public virtual bool IsAvaiable()
    {
        return false;
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

	public virtual void TakeOne() {}

	public virtual void Refresh() {}

}
