/*
 * On each enable, points the race manager's waypoints, spawn points, start point and finish point
 * at this object's containers.
 */
using UnityEngine;
using RacingGameKit;

public class TrackDirectionActivator : MonoBehaviour {
		
	public GameObject WaypointContainer;
	public GameObject SpawnPointContainer;
	public GameObject StartPointContainer;
	
	void OnEnable () {
		
		Race_Manager.Instance.Waypoints = WaypointContainer;
		Race_Manager.Instance.SpawnPoints = SpawnPointContainer;
		Race_Manager.Instance.StartPoint = StartPointContainer;	
		// The start container also serves as the finish, so the race ends where it began.
		Race_Manager.Instance.FinishPoint = StartPointContainer;		
	}
	
}
