/*
 * Keeps a static list of enabled circle colliders and tests them against each other without the
 * physics engine. Each collider is a circle of the given radius around offset, transformed into
 * world space, and OnEnable and OnDisable add and remove it. CheckCollisions and checkIfAtMyRight
 * send "OnFakeTriggerEnter2D" to the attachedRigidbody object for each hit, while the GetCollision
 * methods and the static zone queries only return matches. Handlers reached by message may disable
 * colliders and so shrink the list mid-loop, and the loops run backwards with index guards.
 */
using System.Collections.Generic;
using UnityEngine;

public class FakeCollider : MonoBehaviour {
	/// <summary>
	/// Shared by every instance; an entry is present only between OnEnable and OnDisable.
	/// </summary>
	public static List<FakeCollider> allCols = new List<FakeCollider> ();
	public Vector2 offset;
    public Vector2 position {
		get {return transform.TransformPoint(offset);}
	}
	public float radius;
	public Transform attachedRigidbody;

	
	void Awake(){
		// Defaulting to its own transform gives the message a target when none was assigned.
		if (attachedRigidbody == null) {
			attachedRigidbody = transform;
		}
	}

	void OnEnable(){
		allCols.Add(this);
	}
	void OnDisable(){
		allCols.Remove (this);
	}

    public void CheckCollisions() //com precisao, nao rapida
    {
        if (!enabled)
        {
            return;
        }
        int i = allCols.Count;
        Vector2 myPosInnerCache = position;
        while (i-- > 0)
        {
            // A message handler may have removed entries, so indexes past the new end are skipped.
            if (i < allCols.Count)
            {
                FakeCollider otherCol = allCols[i];
                Vector2 rap2 = otherCol.position - myPosInnerCache;
                float doubleRad = radius + otherCol.radius; 
                // The x and y tests are a cheap reject before the exact squared-distance test.
                // Radii 10 and 15 give 25, and an offset of (20, 10) has a squared length of 500,
                // under 625, so it hits.
                if (rap2.x < doubleRad && rap2.y < doubleRad && otherCol != this && rap2.sqrMagnitude < doubleRad * doubleRad)
                { //check only if he's close
                    attachedRigidbody.SendMessage("OnFakeTriggerEnter2D", otherCol);
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        if (enabled)
        {
            Gizmos.color = new Color(0.1f, 1f, 0.2f, 0.5f);
            Gizmos.DrawWireSphere(position, radius);
        }
    }

	public void checkIfAtMyRight(){
        if (!enabled)
        {
            return;
        }
        int i = allCols.Count;
		Vector2 myPosInnerCache = position;
		while (i-- > 0) {
            // Clamps the index, rather than skipping, when handlers shrink the list.
            i = Mathf.Min(i, allCols.Count - 1);

            FakeCollider otherCol = allCols[i];
            // Hits any other collider not wholly to the left: with radii 10 and 5, an x difference
            // above -15 counts.
            if (otherCol != this && otherCol.position.x - myPosInnerCache.x > -radius - otherCol.radius)
            { 
                attachedRigidbody.SendMessage("OnFakeTriggerEnter2D", otherCol);
            }
		}

	}

	


    public static List<FakeCollider> GetAllInZone(Vector3 center, Vector3 size)
    { 
        List<FakeCollider> innerColliders = new List<FakeCollider>();
        int i = allCols.Count;
        Bounds bounds = new Bounds(center, size);
        while (i-- > 0)
        {
            FakeCollider otherCol = allCols[i];
            // Tests only the center point, so radius is ignored; disabled colliders are left out.
            if (bounds.Contains(otherCol.position) && otherCol.enabled)
            {
                innerColliders.Add(otherCol);
            }
        }
        return innerColliders;
    }

    public static List<FakeCollider> GetAllInCustomCoords(Vector2 startLeft, Vector2 endLeft, Vector2 startRight, Vector2 endRight)
    { //sem verificar por radius so por pontos. nao checa pra caso de lado

        List<FakeCollider> innerColliders = new List<FakeCollider>();


        Vector2 leftAngle = (endLeft - startLeft).normalized;
        Vector2 rightAngle = (endRight - startRight).normalized;


        // The bounding box of the four points narrows the candidates before the edge tests.
        Vector3 min = Vector3.Min(Vector3.Min(Vector3.Min(startLeft, endLeft), startRight), endRight);
        Vector3 max = Vector3.Max(Vector3.Max(Vector3.Max(startLeft, endLeft), startRight), endRight);

        List<FakeCollider> cols = GetAllInZone((min + max) * 0.5f, max - min);
        int i = cols.Count;
        while (i-- > 0)
        {
            FakeCollider otherCol = cols[i];

            // Colliders right of both left points are tested against the right edge and the rest
            // against the left edge, comparing only the x of unit directions. With a left edge
            // from (0,0) to (0,100), a collider at (-5,50) has a direction x below 0 and is left
            // out.
            if (otherCol.position.x > startLeft.x && otherCol.position.x > endLeft.x)
            {
                if ((otherCol.position - startRight).normalized.x < rightAngle.x) //right
                {
                    innerColliders.Add(otherCol);
                }
            }
            else
            {
                if ((otherCol.position - startLeft).normalized.x > leftAngle.x)
                {
                    innerColliders.Add(otherCol);
                }
            }


        }
        return innerColliders;
    }


    /// <summary>
    /// Appends without clearing, so the caller clears the list first; when disabled, the list is
    /// left as is.
    /// </summary>
    public void GetCollisionListNoAlloc(ref List<FakeCollider> colsToReturn)
    { //HORRIVEL, so pra nao ter que dar new list
        
        if (!enabled)
        {
            return;
        }
        int i = allCols.Count;
        Vector2 myPosInnerCache = position;
        while (i-- > 0)
        {
            FakeCollider otherCol = allCols[i];
            Vector2 rap2 = otherCol.position - myPosInnerCache;
            float doubleRad = radius + otherCol.radius;
            if (rap2.x < doubleRad && rap2.y < doubleRad && otherCol != this && rap2.sqrMagnitude < doubleRad * doubleRad)
            { //check only if he's close
                colsToReturn.Add(otherCol);
            }
        }
    }

    public List<FakeCollider> GetCollisionList()
    {

        // Returns an empty list rather than null when disabled.
        List<FakeCollider> returnList = new List<FakeCollider>();
        if (!enabled)
        {
            return returnList;
        }
        int i = allCols.Count;
        Vector2 myPosInnerCache = position;
        while (i-- > 0)
        {
            FakeCollider otherCol = allCols[i];
            Vector2 rap2 = otherCol.position - myPosInnerCache;
            float doubleRad = radius + otherCol.radius;
            if (rap2.x < doubleRad && rap2.y < doubleRad && otherCol != this && rap2.sqrMagnitude < doubleRad * doubleRad)
            { //check only if he's close
                returnList.Add(otherCol);
            }
        }
        return returnList;
    }

    internal bool TouchesPoint(Vector2 point) { //Loose check
        // A point on the boundary counts as touching, and only this collider's radius is used.
        if ((position - point).sqrMagnitude <= radius * radius) {
            return true;
        }
        return false;
    }
}
