/*
 * Contract for a component that performs an attack on demand.
 */
using UnityEngine;

public interface IAttack
{
	void Attack();
}
