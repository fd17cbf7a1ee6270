// Stands in for the Unify wiki's IKLimb: two-bone IK that bends upperArm and forearm so the hand reaches target, the elbow toward elbowTarget.
using UnityEngine;

public class IKLimb : MonoBehaviour {
	public Transform upperArm;
	public Transform forearm;
	public Transform hand;
	public Transform target;
	public Transform elbowTarget;
	public bool IsEnabled = true;

	void LateUpdate() {
		if (!IsEnabled || upperArm == null || forearm == null || hand == null || target == null) return;
		Vector3 shoulder = upperArm.position;
		float upperLength = Vector3.Distance(shoulder, forearm.position);
		float lowerLength = Vector3.Distance(forearm.position, hand.position);
		if (upperLength <= 0f || lowerLength <= 0f) return;
		Vector3 toTarget = target.position - shoulder;
		float reach = Mathf.Clamp(toTarget.magnitude, Mathf.Abs(upperLength - lowerLength) + 0.0001f, upperLength + lowerLength - 0.0001f);
		if (toTarget.magnitude <= 0f) return;
		Vector3 dir = toTarget.normalized;
		// the bend goes toward the elbow target, or keeps the elbow's present side
		Vector3 hint = (elbowTarget != null ? elbowTarget.position : forearm.position) - shoulder;
		Vector3 bend = hint - dir * Vector3.Dot(hint, dir);
		if (bend.magnitude < 0.0001f) return;
		bend.Normalize();
		// law of cosines: how far along dir the elbow sits and how far out to the side
		float along = (upperLength * upperLength - lowerLength * lowerLength + reach * reach) / (2f * reach);
		float side = Mathf.Sqrt(Mathf.Max(0f, upperLength * upperLength - along * along));
		Vector3 elbow = shoulder + dir * along + bend * side;
		upperArm.rotation = Quaternion.FromToRotation(forearm.position - shoulder, elbow - shoulder) * upperArm.rotation;
		forearm.rotation = Quaternion.FromToRotation(hand.position - forearm.position, shoulder + dir * reach - forearm.position) * forearm.rotation;
	}
}
