using UnityEngine;
public class MoeyeGamePlayController : GamePlayController
{
	private static MoeyeGamePlayController instance;
	public static MoeyeGamePlayController Instance 
	{
		get 
		{
			return instance;
		}
	}
	protected override void Awake()
	{
		// Set before base.Awake so Instance is already available while the base class wakes.
		instance = this;
		base.Awake ();

	}
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
