/*
 * Contract for a triggered reaction, attack readiness checks, and a timed destination override.
 */
using UnityEngine;

public interface IReactor 
{
    void Triggered();
    void React();
    bool IsReadyToAttack();
	bool IsFinishedReacting();
	void OverrideDestination(Vector3 newDestination, float time);
}
