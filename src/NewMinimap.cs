/*
 * Draws a player-centred minimap. On enable it shows the blips for active tracks and spawns one
 * blip per racer plus one for the player, all under this UI element. Each LateUpdate converts
 * world positions into map coordinates relative to the player, can clamp them to the map rect, and
 * rotates the map with the player's heading unless rotation is locked. On disable the spawned
 * blips are destroyed and isInit is cleared, so the next enable builds them again.
 */
using UnityEngine;
using UnityEngine.UI;


using RacingGameKit;

public class NewMinimap : MonoBehaviour
{	
	public bool LockRotation;
    public bool LockScale;
    public bool isInit = false;
	
	public Transform mainBlip;
	public Transform [] mapBlips;
    public Transform [] oppBlip;
    public Transform [] opponent;
    public Transform opponentBlip;
    Transform player;
    Transform playerBlip;
	public bool KeepInBounds = true;
	public float Minscale = 1;
    bool isActive = true;
	/// <summary>
	/// Map basis vectors for world X and Z. They start as an unrotated map and follow the player's
	/// orientation when rotation is unlocked.
	/// </summary>
	Vector2 xRotation = Vector2.right;
	Vector2 yRotation = Vector2.up;
	/// <summary>
	/// Multiplier from world units to map units, also used as the blip scale.
	/// </summary>
	public float zoomLvl = 10f;
    // Use this for initialization
    public void OnEnable()
    {
        InitMinimap();
    }
	
	// Update is called once per frame
	void Update ()
    {


        if (isInit)
        {
            if (Race_Manager.Instance.PlayerCarObject != null)
            {
                player = Race_Manager.Instance.PlayerCarObject.transform;
            }
            else
            {
                print("Player not yet instantiated");
            }
        }
	
	}
	void LateUpdate()
	{
        if (isInit)
        {
            if (Race_Manager.Instance.PlayerCarObject != null)
            {
                player = Race_Manager.Instance.PlayerCarObject.transform;
                Vector2 pos = TransformPosition(player.position);
                // Clamping happens after conversion, so a distant car's blip sits on the edge of
                // the rect.
                if (KeepInBounds)
                    pos = MoveInside(pos);
                if (!LockScale)
                    playerBlip.GetComponent<Blip>().MyRectTransform.localScale = new Vector3(zoomLvl, zoomLvl, 1);
                if (!LockRotation)
                    playerBlip.GetComponent<Blip>().MyRectTransform.localEulerAngles = TransformRotation(player.eulerAngles);

                // The player's offset from itself is zero, so the player blip stays at the map
                // centre.
                playerBlip.GetComponent<Blip>().MyRectTransform.localPosition = pos;
            }
            else
            {
                print("Player not initialised");
            }
           
            Vector2[] opponentPositions = new Vector2[opponent.Length];
            for (int i = 0; i < opponent.Length; i++)
            {
                // Null entries are skipped, and their blips stay where they were last placed.
                if (opponent[i] != null)
                {
                    opponentPositions[i] = TransformPosition(opponent[i].position);
                    if (KeepInBounds)
                        opponentPositions[i] = MoveInside(opponentPositions[i]);
                    if (!LockScale)
                        oppBlip[i].GetComponent<Blip>().MyRectTransform.localScale = new Vector3(zoomLvl, zoomLvl, 1);
                    if (!LockRotation)
                        oppBlip[i].GetComponent<Blip>().MyRectTransform.localEulerAngles = TransformRotation(opponent[i].eulerAngles);

                    oppBlip[i].GetComponent<RectTransform>().localPosition = opponentPositions[i];
                }
              
            }
		
            // The basis is updated after all blips are placed, so each frame's blips use the
            // previous frame's heading.
            if (!LockRotation && player != null)
            {
                // When facing world +Z this gives xRotation (1,0) and yRotation (0,1). When facing
                // +X, yRotation becomes (-1,0), so what lies ahead of the player appears above the
                // centre.
                xRotation = new Vector2(player.right.x, -player.right.z);
                yRotation = new Vector2(-player.forward.x, player.forward.z);
            }
        }
	}
	
	/// <summary>
	/// Projects the offset from the player onto the current basis and multiplies it by zoomLvl. For
	/// example, a car 5 units along +Z with the unrotated basis and zoom 10 maps to (0, 50).
	/// Returns zero when there is no player.
	/// </summary>
	public Vector2 TransformPosition(Vector3 position)
	{
		if (player != null)
		{
			Vector3 delta = position - player.position;
			Vector2 result = delta.x * xRotation;
			result += delta.z * yRotation;
			result *= zoomLvl;
			return result;
		}
		else return Vector2.zero;
	}
	/// <summary>
	/// Converts a world yaw into a UI rotation about Z. When locked, it is the negated yaw;
	/// otherwise it is relative to the player's yaw, which gives the player's own blip 0.
	/// </summary>
	public Vector3 TransformRotation(Vector3 rotation)
	{
		if (player != null)
        
			if (LockRotation)
			return new Vector3(0f, 0f, -rotation.y);
				else
					return new Vector3(0f, 0f, player.eulerAngles.y - rotation.y);
		else
			return Vector3.zero;
	}
	/// <summary>
	/// Clamps each coordinate on its own to the rect in this element's local space, so an outside
	/// point moves to the nearest edge or corner.
	/// </summary>
	public Vector2 MoveInside(Vector2 point)
	{
		Rect r = GetComponent<RectTransform>().rect;
		
		point = Vector2.Max(point, r.min);
		point = Vector2.Min(point, r.max);
		
		return point;
	}

	
	/// <summary>
	/// Clearing isInit keeps LateUpdate from touching blips that are queued for destruction.
	/// </summary>
	public void OnDisable()
    {
       

        for (int j = 0; j < oppBlip.Length; j++)
        {
            if (oppBlip[j] != null)
            {
                Destroy(oppBlip[j].gameObject);
            }
        }

        if (playerBlip != null)
        {
            Destroy(playerBlip.gameObject);
        }

        isInit = false;
    }

    /// <summary>
    /// Runs on every enable, paired with OnDisable cleanup. The arrays are sized from the racer
    /// container's child count at this moment, so racers added later get no blip.
    /// </summary>
    public void InitMinimap()
    {
        opponent = new Transform[Race_Manager.Instance.racerContainer.transform.childCount];
        oppBlip = new Transform[Race_Manager.Instance.racerContainer.transform.childCount];

        for (int i = 0; i<mapBlips.Length; i++)
        {
            mapBlips[i].gameObject.SetActive(false);
        }
		
        // Expects mapBlips to have an entry for each index of trackArray, with matching indices.
        for (int i = 0; i<LevelContainer.Instance.trackArray.Length; i++)
        {
			if (LevelContainer.Instance.trackArray[i].TrackObject.activeSelf)
			{
            	mapBlips[i].gameObject.SetActive(true);
			}
        }


        if (Race_Manager.Instance.racerContainer.transform.childCount > 0)
        {
            for (int i = 0; i < Race_Manager.Instance.racerContainer.transform.childCount; i++)
            {
                opponent[i] = Race_Manager.Instance.racerContainer.transform.GetChild(i);
            }
        }
        if (Race_Manager.Instance.racerContainer.transform.childCount > 0)
        {
            for (int i = 0; i < Race_Manager.Instance.racerContainer.transform.childCount; i++)
            {
                // SetParent with worldPositionStays false keeps the prefab's local layout under
                // the map.
                oppBlip[i] = Instantiate(opponentBlip);
                oppBlip[i].transform.SetParent(gameObject.transform, false);
            }
        }

        // The player blip must exist before isInit is set, because LateUpdate uses it whenever
        // isInit is true.
        playerBlip = Instantiate(mainBlip);
        playerBlip.transform.SetParent(gameObject.transform, false);
        isInit = true;
    }
}
