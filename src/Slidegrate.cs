/*
 * Destroys the grate's object once it has been triggered with parameter "1" and with "2", in
 * either order.
 */
using UnityEngine;

public class Slidegrate : Base
{
    public bool trigger1;
    public bool trigger2;

    protected override void OnTrigger(Base sender, string param)
    {
        Debug.Log("TRIGGERED" + param);
        if (param == "1")
        {
            trigger1 = true;
        }
        if (param == "2")
        {
            trigger2 = true;
        }

        if (trigger1 && trigger2)
        {
            Destroy(gameObject);
        }
    }
}
