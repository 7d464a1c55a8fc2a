/*
 * Orbits the camera around a target transform using spherical coordinates. The polar angle,
 * azimuth and radius are SmoothFloat values eased toward their targets every frame. Dragging with
 * the left mouse button moves the angle targets, and the scroll wheel moves the radius target.
 * Update then eases all three and places the camera at the target position plus the orbit offset,
 * looking back along that offset, or around the world origin when no target is set.
 */
using UnityEngine;

public class CharacterViewerCamera : MonoBehaviour
{
	public float maxCameraDistance = 15.0f;
	public float minCameraDistance = 5.0f;
	public float initialCameraDistance = 8.0f;
	public float verticalAngleAmplitude = 30.0f;

	private SmoothFloat cameraOrbitRadius;
	/// <summary>
	/// The azimuth starts at -π/2, which puts the camera on the negative Z side, and it has no
	/// bounds.
	/// </summary>
	private SmoothFloat horizontalAngle = new SmoothFloat(-Mathf.PI / 2, float.NegativeInfinity, float.PositiveInfinity, true);
	private SmoothFloat verticalAngle;
	private Vector3 prevMousePosition;
	private Transform targetTransform;

	private const float VERTICAL_ANGLE_BASE = Mathf.PI / 3.0f;

    public void SetTargetTransform(Transform target)
    {
        this.targetTransform = target;
    }

	public void Awake()
	{
		// Built in Awake so that inspector values are used. With the base of π/3 and an amplitude
		// of 30, the polar angle ranges from π/6 to π/2, that is 30° to 90° from straight up.
		verticalAngle = new SmoothFloat(VERTICAL_ANGLE_BASE, VERTICAL_ANGLE_BASE - verticalAngleAmplitude * Mathf.Deg2Rad, VERTICAL_ANGLE_BASE + verticalAngleAmplitude * Mathf.Deg2Rad, false);
		cameraOrbitRadius = new SmoothFloat(initialCameraDistance, minCameraDistance, maxCameraDistance, false);
	}

	public virtual Vector3 GetCameraPosition()
	{
		float polarAngle = verticalAngle.Value;
		float azimuth = horizontalAngle.Value;
		// Spherical coordinates with Y up.
		Vector3 relative = new Vector3(Mathf.Sin(polarAngle) * Mathf.Cos(azimuth), Mathf.Cos(polarAngle), Mathf.Sin(polarAngle) * Mathf.Sin(azimuth)) * cameraOrbitRadius.Value;
		return relative;
	}

	public virtual Quaternion GetCameraRotation()
	{
		float polarAngle = verticalAngle.Value;
		float azimuth = horizontalAngle.Value;
		Vector3 relative = new Vector3(Mathf.Sin(polarAngle) * Mathf.Cos(azimuth), Mathf.Cos(polarAngle), Mathf.Sin(polarAngle) * Mathf.Sin(azimuth)) * cameraOrbitRadius.Value;
		// Looks along the negated offset, so the camera always faces the orbit centre.
		return Quaternion.LookRotation(-relative.normalized);
	}

	public void Update()
	{
		if (Input.GetMouseButton(0))
		{
			if (Input.GetMouseButtonDown(0))
			{
				// Resetting on the press frame makes the first drag delta zero, so the view does
				// not jump.
				prevMousePosition = Input.mousePosition;
			}

			Vector3 deltaMousePosition = Input.mousePosition - prevMousePosition;

			// 0.1 degree per pixel: a 100-pixel drag turns the view by 10 degrees.
			verticalAngle.Target += deltaMousePosition.y * Mathf.Deg2Rad * 0.1f;
			horizontalAngle.Target += -deltaMousePosition.x * Mathf.Deg2Rad * 0.1f;

			prevMousePosition = Input.mousePosition;
		}

		cameraOrbitRadius.Target -= Input.GetAxis("Mouse ScrollWheel") * 20.0f;
		cameraOrbitRadius.Update(0.15f, Time.deltaTime);
		verticalAngle.Update(0.05f, Time.deltaTime);
		horizontalAngle.Update(0.05f, Time.deltaTime);

		Vector3 targetPos = targetTransform ? targetTransform.position : Vector3.zero;
		transform.position = targetPos + GetCameraPosition();
		transform.rotation = GetCameraRotation();
	}
}
