using UnityEngine;

/// <summary>
/// The run's camera: it keeps what it follows (toFollow, the hero) at wantedPosition from its
/// centre, plus wantedOffset (a kick), and never rises over maxY. With followX set it follows that
/// object's x too; without, only its height. StopAll freezes it, ResumeAll lets it go again.
/// </summary>
public class Cameraman : MonoBehaviour
{
	public static Cameraman inst;

	public Camera cam;
	public tk2dCamera tk2dCam;
	public Transform toFollow;
	public Transform followX;
	public Vector2 wantedPosition;
	public Vector2 wantedOffset;
	public float maxY = 3000;

	bool stopped;

	void Awake()
	{
		inst = this;
		if (cam == null)
		{
			cam = GetComponent<Camera>();
		}
		if (tk2dCam == null)
		{
			tk2dCam = GetComponent<tk2dCamera>();
		}
	}

	void OnDestroy()
	{
		if (inst == this)
		{
			inst = null;
		}
	}

	/// <summary>Where t stands from the camera's centre.</summary>
	public Vector3 positionFromCam(Transform t)
	{
		return t.position - transform.position;
	}

	public void StopAll()
	{
		stopped = true;
	}

	public void ResumeAll()
	{
		stopped = false;
	}

	void LateUpdate()
	{
		if (stopped || !toFollow)
		{
			return;
		}
		Vector3 p = transform.position;
		if (followX)
		{
			p.x = followX.position.x - wantedPosition.x - wantedOffset.x;
		}
		p.y = Mathf.Min(toFollow.position.y - wantedPosition.y - wantedOffset.y, maxY);
		transform.position = p;
	}
}
