/*
 * Keeps a static map from tag string to every live Base with that tag, filled in Awake and pruned
 * in OnDestroy, so one Base can reach others by tag. Trigger and Detrigger with a tag call the
 * virtual OnTrigger or OnDetrigger of each registered recipient, passing the sender and a
 * parameter string. Update adds an optional proximity trigger: entering ProximityRange around the
 * main camera fires the TriggerTargets tags (and itself if SelfTrigger), and leaving fires the
 * opposite, or in Toggle mode each entry alternates between the two.
 */
using System.Collections.Generic;
using UnityEngine;

public class Base : MonoBehaviour {

    public string Tag = string.Empty;

    public string[] TriggerTargets;

    public float ProximityRange;

    public bool Toggle;
    public bool StartsToggled;
    public string TriggerParameter = string.Empty;

    public bool SelfTrigger;

	bool entered;

    #region statics
    /// <summary>
    /// Static, so one map is shared by all Base instances; an entry stays after its last member is
    /// destroyed, leaving an empty list that Trigger and Detrigger treat as no recipient and warn
    /// about.
    /// </summary>
    static Dictionary<string, List<Base>> tagMap = new Dictionary<string, List<Base>>();


    void Awake()
    {
        List<Base> tmp;
        if (tagMap.ContainsKey(Tag))
        {
            tmp = tagMap[Tag];
            if(tmp == null)
                tmp = new List<Base>(); 
        }
        else
        {
            tmp = new List<Base>();
        }
        // Components sharing a Tag all go into the same list, and all receive a Trigger sent to
        // that tag.
        tmp.Add(this);
        tagMap[Tag] = tmp;
		
    }

    void OnDestroy()
    {
        if (tagMap.ContainsKey(Tag))
        {
            List<Base> tmp = tagMap[Tag];
            if (tmp != null)
                tmp.Remove(this);
        }
    }


    protected void Detrigger(string tag, string param = null)
    {
        if (tagMap.ContainsKey(tag))
        {
            var tmp = tagMap[tag];
            if (tmp.Count > 0)
            {
                foreach (var n in tmp)
                    n.OnDetrigger(this, param);

                return;
            }
        }

        Debug.LogWarning(this.gameObject.name + ": Failed to find recepient for Detrigger(" + tag + ")!");
    }
    /// <summary>
    /// Returns the first component registered for the key, or null when the tag is unknown or its
    /// list is empty.
    /// </summary>
    protected Base GetByTag(string key)
    {
        if (tagMap.ContainsKey(key))
            if(tagMap[key].Count > 0)
                return tagMap[key][0];
        
        return null;
    }

    protected void Trigger(string tag, string param = null)
    {
        if (tagMap.ContainsKey(tag))
        {
            var tmp = tagMap[tag];
            if (tmp.Count > 0)
            {
                foreach (var n in tmp)
                    n.OnTrigger(this, param);

                return;
            }
        }

        Debug.LogWarning(this.gameObject.name + ": Failed to find recepient for Trigger("+ tag + ")!");
    }
    #endregion

	public void Update()
    {
		if (ProximityRange <= 0)
			return;

        if ((Camera.main.transform.position - transform.position).magnitude <= ProximityRange)
		{
			if (!entered)
			{
				entered = true;
				if (Toggle)
				{
					// In Toggle mode StartsToggled holds the current state and flips on each
					// entry: starting false, the first entry triggers, the second detriggers, and
					// so on, while leaving the range fires nothing.
					StartsToggled = !StartsToggled;

					if (StartsToggled)
					{
						foreach (string tag in TriggerTargets)
							Trigger(tag, TriggerParameter);

						if (SelfTrigger)
							this.OnTrigger(this, TriggerParameter);
					}
					else
					{
						foreach (string tag in TriggerTargets)
							Detrigger(tag, TriggerParameter);

						if (SelfTrigger)
							this.OnDetrigger(this, TriggerParameter);
					}
				}
				else
				{
					foreach (string tag in TriggerTargets)
                        Trigger(tag, TriggerParameter);
                    if (SelfTrigger)
                        this.OnTrigger(this, TriggerParameter);
                }
			}
		}
		else
		{
            //Only fire off if no toggle and not toggled
            if (entered && !Toggle) 
            {
                foreach (string tag in TriggerTargets)
                    Detrigger(tag, TriggerParameter);

                if (SelfTrigger)
                    this.OnDetrigger(this, TriggerParameter);
            }
			// Cleared on every frame outside the range, so the next entry fires again.
			entered = false;
		}
    }

	/// <summary>
	/// Public overload that bypasses the tag map; Bell calls Trigger(this, "ring") to reach its own
	/// OnTrigger through it.
	/// </summary>
	public void Trigger(Base sender, string param)
	{
        OnTrigger(sender, param);
	}

	public void Detrigger(Base sender, string param)
	{
        OnDetrigger(sender, param);
	}

    protected virtual void OnTrigger(Base sender, string param) { }
    protected virtual void OnDetrigger(Base sender, string param) { }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(.5f,.5f,.5f,.3f);
        if (ProximityRange > 0)
            Gizmos.DrawSphere(this.transform.position, ProximityRange);
    }

}
