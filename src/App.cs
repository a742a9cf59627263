/*
 * Awake publishes this App in a static field, so other scripts reach its fps, levels and level
 * loader.
 */
using UnityEngine;
using System.Collections.Generic;

public class App : MonoBehaviour
{
	public static App instance;

	public float fps;
	public List<Levels.Level> levels = new List<Levels.Level>();
	public Levels.LevelSceneMapper level;

	void Awake()
	{
		instance = this;
	}
}
