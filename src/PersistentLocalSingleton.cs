using UnityEngine;

/// <summary>
/// A kept singleton whose subclasses start in CustomAwake and CustomStart; a second copy destroys
/// itself before CustomAwake. CustomStart waits for the settings to load.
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
		CustomUnitySingletonPersistent<LocalDataManager>.Instance.getLocalData(CustomStart);
	}

	protected virtual void CustomAwake(){}

	protected virtual void CustomStart(){}
}
