/*
 * Draws an animated aiming guide: a row of dot objects that crawl from a fixed start point along
 * the current aim direction, plus an end marker where the path stops. Awake builds the pool of
 * dots once. Aiming captures the start point and requests the AIMMING state, and
 * UpdateAimDirection can be called at any time to steer the path. Each AIMMING frame sphere-casts
 * against the wall and enemy layers, cuts the dots short of any hit, then scales and advances
 * every dot and wraps it back to the start. DISABLE hides everything until the state changes.
 */
using UnityEngine;
using System.Collections;


public class N5GuideLine : LsState<N5GuideLine.State>
{
	public enum State
	{
		DISABLE,
		AIMMING,
		END,
	}

	public Transform transformArrow;
    /// <summary>
    /// Read in Awake to size the dot pool and the two parallel arrays that go with it.
    /// </summary>
    public int numberOfDot = 10;
    public float lineLength = 20.0f;
    public float lengthBetweenDot = 1.0f;
    /// <summary>
    /// Distance in world units that each dot moves per second along the path.
    /// </summary>
    public float dotSpeedPerSecond = 5.0f;
    public float maxScale = 1.0f;
    public float minScale = 0.5f;

	public GameObject prefabDot;
	public GameObject prefabDotEnd;
	GameObject endObject;
	GameObject[] arrayGameObjectDot;
    Transform[] arrayTransformDot;
    float[] arrayDistanceDot;

    /// <summary>
    /// Starting gap between neighbouring dots, lineLength / numberOfDot; with the defaults this is
    /// 20 / 10 = 2.
    /// </summary>
    float dotDistanceBetween;
	/// <summary>
	/// Bit mask of the wall and enemy layers, the only layers the aim cast can hit.
	/// </summary>
	int layerMask;
    private Vector3 startPosition;
    private Vector3 aimDirection;
    public float aimAngle;

    void Awake()
    {
        arrayGameObjectDot = new GameObject[numberOfDot];
        arrayTransformDot = new Transform[numberOfDot];
        arrayDistanceDot = new float[numberOfDot];
        // The pool is allocated once, and the dots are created inactive; only the AIMMING state
        // shows them.
        for (int i = 0; i< numberOfDot; ++i)
        {
            GameObject objectAdded = Object.Instantiate(prefabDot);
            arrayGameObjectDot[i] = objectAdded;
            arrayTransformDot[i] = objectAdded.transform;
            arrayTransformDot[i].SetParent(transform);
            objectAdded.SetActive(false);
            // Flattened disc scaled from the unit radius; AIMMING later replaces it with a uniform
            // scale.
            objectAdded.transform.localScale = new Vector3(N5Config.Static.unitRadius * 0.5f, 0.1f, N5Config.Static.unitRadius * 0.5f);
        }
		endObject = Object.Instantiate(prefabDotEnd);
		endObject.transform.SetParent (transform);

        dotDistanceBetween = lineLength / numberOfDot;
        // Each layer name is turned into its single bit so that both can be OR-ed into one mask.
        layerMask = 1 << LayerMask.NameToLayer("wall");
        layerMask |= 1 << (LayerMask.NameToLayer("enemy"));
      
        // The end marker is sized to twice unitRadius, the diameter of the sphere that the aim
        // cast sweeps.
        endObject.transform.localScale = Vector3.one * N5Config.Static.unitRadius * 2.0f;
    }

    void OnEnable()
    {
        // Stopping coroutines first keeps an aiming loop from an earlier activation from moving
        // dots after re-enabling.
        StopAllCoroutines();
        Goto(State.DISABLE);
    }
	// Update is called once per frame
	void Update () 
    {
        
	}


    public void Aiming()
    {
        // The start point is taken once here; later movement of the arrow is ignored until Aiming
        // is called again.
        startPosition = transformArrow.position;
        SetNextState(State.AIMMING);
    }


    public void UpdateAimDirection(float inDegree)
    {
        // Limit Angle
        float angleMax = N5Config.Static.maxGuideAngle;

        // Clamps to ±maxGuideAngle; for example, with a limit of 60, an input of 75 becomes 60 and
        // an input of -80 becomes -60.
        if (inDegree > angleMax)
        {
            inDegree = angleMax;
        }
        else if (inDegree < -angleMax)
        {
            inDegree = -angleMax;
        }

        
        // The angle is measured on the ground plane from +Z toward +X. The vector (tan θ, 0, 1)
        // points that way, so 45 degrees gives (1, 0, 1), which normalises to about (0.707, 0,
        // 0.707).
        float tangent = Mathf.Tan(Mathf.Deg2Rad * inDegree);
        aimDirection = new Vector3(tangent, 0.0f, 1.0f);
        aimDirection = aimDirection.normalized;
    }


    public Vector3 GetCurrentAimDirection()
    {
        return aimDirection;
    }


    IEnumerator DISABLE_STATE()
    {
        // Hides every dot and the end marker once on entry, then idles until m_State leaves
        // DISABLE.
        for(int aIndex = 0; aIndex < arrayTransformDot.Length; ++aIndex)
        {
                arrayGameObjectDot[aIndex].gameObject.SetActive(false);

        }
        endObject.SetActive(false);

        while (m_State == State.DISABLE)
        {
            yield return null;
        }

        // 나중 상태 진행..
        NextState();
    }


    IEnumerator AIMMING_STATE()
    {
        // 초기화
		for(int aIndex = 0; aIndex < numberOfDot; ++aIndex)
		{
			arrayTransformDot[aIndex].gameObject.SetActive(true);
            // Dots restart evenly spaced at 0, 2, 4 … 18 with the defaults, so the first dot
            // always begins at the start point.
            arrayDistanceDot[aIndex] = aIndex * dotDistanceBetween;
		}
		endObject.SetActive(true);
        // The cast uses the unit's radius, so the guide stops where a unit of that size would
        // first touch something, not where a thin ray would.
        float sphereCastSize = N5Config.Static.unitRadius;
        while (m_State == State.AIMMING)
        {
            RaycastHit hitData;

            bool isHitted = Physics.SphereCast(startPosition, sphereCastSize, aimDirection, out hitData, lineLength, layerMask);
            if (isHitted) // 뭔가 부딪힌게 있으면..
            {
                // Pushing the contact point out along the surface normal by the radius gives
                // roughly the sphere's centre at contact, and the end marker is placed there.
                Vector3 wayPoint = hitData.point + hitData.normal * sphereCastSize;
                Vector3 reflection = Vector3.Reflect(aimDirection, hitData.normal);
                float lengthRemain = lineLength - hitData.distance;
                // This reduces to hit distance minus 1.5 radii. With lineLength 20, a hit at 8 and
                // radius 0.5, lengthRemain is 12 and lengthFirst is 7.25, so dots at or beyond
                // 7.25 are hidden and none overlap the end marker.
                float lengthFirst = lineLength - lengthRemain - sphereCastSize * 1.5f;

                for(int aIndex = 0; aIndex < numberOfDot; ++aIndex)
                {
                    GameObject dotObject = arrayTransformDot[aIndex].gameObject;
                    if (arrayDistanceDot[aIndex] < lengthFirst)
                    {
                        // The activeSelf checks avoid calling SetActive every frame on dots that
                        // are already in the right state.
                        if (!dotObject.activeSelf)
                        {
                            dotObject.SetActive(true);
                        }
                        arrayTransformDot[aIndex].position = startPosition + (arrayDistanceDot[aIndex]) * aimDirection; 
                    } 
					else
					{
						if(dotObject.activeSelf)
						{
							dotObject.SetActive(false);
						}
					}
                    
                }


				endObject.transform.position = wayPoint;
            }
            else
            {
                // Nothing was hit within lineLength, so every dot is shown along the straight path
                // and the end marker sits at its far end.
                for(int aIndex = 0; aIndex < numberOfDot; ++aIndex)
				{
					Vector3 nextPosition = (startPosition + arrayDistanceDot[aIndex] * aimDirection);
					arrayTransformDot[aIndex].position = nextPosition; 
					if (!arrayGameObjectDot[aIndex].activeSelf) 
					{
						arrayGameObjectDot[aIndex].SetActive (true);
					}
				}


				endObject.transform.position = (startPosition + aimDirection * lineLength);
            }

            for (int aIndex = 0; aIndex < numberOfDot; ++aIndex)
            {
                // Dots grow as they travel: with the default range of 0.5 to 1.0, a dot 10 units
                // along a 20-unit line gets scale 0.75.
                arrayTransformDot[aIndex].localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, arrayDistanceDot[aIndex] / lineLength);
               
                // The advance is frame-rate independent. Once a dot passes lineLength it jumps
                // back to 0, so the dots loop along the path.
                arrayDistanceDot[aIndex] += dotSpeedPerSecond * Time.deltaTime;
                if (arrayDistanceDot[aIndex] > lineLength)
                {
                    arrayDistanceDot[aIndex] = 0.0f;
                }
            }
            yield return null;
        }
        NextState();
    }
}
