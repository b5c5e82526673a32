using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The minions' paths, each named after its SettingConfig PathID.
/// </summary>
public class PathManager : MonoBehaviour {

	private static PathManager instance;

	public List<PathInfoScript> pathList = new List<PathInfoScript>();

	public static PathManager Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// An unknown or empty id gives the first path.
	/// </summary>
	public PathInfoScript GetPath (string _pathId) {
		foreach (PathInfoScript path in pathList) {
			if (path.name == _pathId) {
				return path;
			}
		}
		return pathList[0];
	}
}
