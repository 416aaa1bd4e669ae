using UnityEngine;

/// <summary>
/// A kept singleton whose subclasses start in CustomAwake and CustomStart; a second copy destroys
/// itself before CustomAwake.
/// </summary>
public class PersistentLocalSingleton<T> : CustomUnitySingletonPersistent<T> where T : Component
{
	protected override void Awake()
	{
		base.Awake();
		if (Instance == this)
			CustomAwake();
	}

	void Start()
	{
		CustomStart();
	}

	protected virtual void CustomAwake(){}

	protected virtual void CustomStart(){}
}
