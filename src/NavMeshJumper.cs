/*
 * Moves the agent across off-mesh links as a timed arc of its own instead of the agent's default
 * traversal, then hands control back.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class NavMeshJumper : MonoBehaviour {
    UnityEngine.NavMeshAgent agent;
    bool jumping;
    [SerializeField] float totalJumpTime = 1;
    [SerializeField] float jumpHeight = 3;
    UnityEngine.OffMeshLinkData linkData;
    float elapsed = 0;
    Vector3 jumpStart;

    private void Start()
    {
        agent = GetComponent<UnityEngine.NavMeshAgent>();
        agent.autoTraverseOffMeshLink = false;
    }

    // Update is called once per frame
    void Update () {
        
        if (!agent.enabled)
        {
            return;
        }
        else if (agent.isOnOffMeshLink)
        {
            // The first frame on a link only records the start and the link data; movement begins
            // on the next frame.
            if (!jumping) {
                //On first time hitting it, setup and see where we're at..
                jumping = true;
                linkData = agent.currentOffMeshLinkData;
                Debug.Log(linkData.linkType.ToString());
                
                jumpStart = transform.position;

                elapsed = 0;
                return;
            }
            else
            {
                elapsed += Time.deltaTime;
                float percent = elapsed / totalJumpTime;

                Vector3 newPosition = Vector3.Lerp(jumpStart, linkData.endPos, percent); 

                // The sine arc peaks at percent 0.5: with defaults of 1 s and height 3, half a
                // second in the agent is 3 above the straight-line midpoint.
                newPosition.y += Mathf.Sin(Mathf.PI * percent) * jumpHeight;

                transform.position = newPosition;
                if (percent > 1.0f)
                {
					// Lerp clamps at the end but the sine turns negative past 1, so the position
					// is snapped to the link end before completing it.
					transform.position = linkData.endPos;
                    jumping = false;
                    agent.CompleteOffMeshLink();
					agent.Resume();
                }
            }
        }
    }
}
