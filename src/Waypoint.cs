/*
 * Draws gizmos when selected: an icon here, a faint green sphere of MAX_RADIUS around each
 * Waypoint under the parent, and blue lines joining every pair of them.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {

	private static readonly float MAX_RADIUS = 5.0f;

	void OnDrawGizmos() {
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawIcon (transform.position, "waypoint-selected.png");

		if (transform.parent != null && transform.parent.gameObject != null) {
			Component[] waypoints = transform.parent.gameObject.GetComponentsInChildren<Waypoint>();

			Gizmos.color = new Color(.16f, .78f, .32f, .1f);
			foreach (Component waypoint in waypoints) {
				Gizmos.DrawSphere(waypoint.transform.position, MAX_RADIUS);
			}

			if (waypoints.Length < 2) {
				return;
			}

			Gizmos.color = Color.blue;
			for (int i = 0; i < waypoints.Length - 1; i++) {
				// Starting j at i + 1 draws each pair once, so four waypoints give six lines.
				for (int j = i + 1; j < waypoints.Length; j++) {
					Gizmos.DrawLine(waypoints[i].transform.position, waypoints[j].transform.position);
				}
			}
		}
	}
}
