using System;
using UnityEngine;

/// <summary>
/// The levels of the game and the tracks they are raced on.
/// </summary>
public class LevelContainer : CustomUnitySingleton<LevelContainer>
{
	public enum Direction
	{
		Forward,
		Reverse
	}

	public enum RaceType
	{
		Circuit,
		Sprint
	}

	[Serializable]
	public class Level
	{
		public int trackIndex;
		public Direction direction;
		public RaceType raceType;
		public int numberOfLaps;
		public int numberOfOpponents;
	}

	[Serializable]
	public class Track
	{
		public GameObject TrackObject;
		// One a Direction, in its order.
		public TrackDirectionActivator[] directions;
	}

	// One level a normal level index, as DataManager.currentLevelNormal gives it.
	public Level[] LevelArray;
	public Track[] trackArray;

	/// <summary>
	/// The race opens on the current level's track. The direction is chosen while the track is
	/// hidden, so only its activator points the race at its waypoints.
	/// </summary>
	void OnEnable()
	{
		DeActivateTrack();
		Level level = LevelArray[DataManager.Instance.currentLevelNormal];
		Track track = trackArray[level.trackIndex];
		for (int i = 0; i < track.directions.Length; i++)
			track.directions[i].gameObject.SetActive(i == (int)level.direction);
		track.TrackObject.SetActive(true);
	}

	public void DeActivateTrack()
	{
		foreach (Track track in trackArray)
			track.TrackObject.SetActive(false);
	}
}
