/*
 * Builds a hanging chain out of the child DangleAttatchChecker links when the object starts. Awake
 * caches the Rope and the links, and Start then calls configureDangle, which needs both of them.
 * Each link's main joint is hooked to the previous link's attach point. Each link's distance joint
 * sets the farthest that link may move from an anchor. That anchor is this object's position or
 * the rope's last node, or movingDangleConnectedBodyA or B for a moving dangle. Mass, drag and the
 * freeing of each body's constraints are applied in the same pass.
 */
using System;
using UnityEngine;

public class DangleController : MonoBehaviour
{
	public float distancePerObject = 0.2f;
	public float distancePerObjectPadding = 0.025f;
	public bool useTriggersInsteadOfColliders;
	public bool useAutoMass;
	public float overideMass;
	public float linearDrag;
	public DangleType dangleType;
	public SpriteRenderer frayed1EndPrefab;
	public SpriteRenderer frayed2EndPrefab;
	public SpriteRenderer thingEndPrefab;
	public SpriteRenderer loopEndPrefab;
	[SerializeField]
	private GameObject endBit;
	/// <summary>
	/// Chain order is the order GetComponentsInChildren returns, and only active children are
	/// included; index 0 is the top link.
	/// </summary>
	private DangleAttatchChecker[] dangles;
	public bool movingDangle;
	public bool movingDangleUseDistanceJoints;
	private Rope rope;
	public Rigidbody2D movingDangleConnectedBodyA;
	public Rigidbody2D movingDangleConnectedBodyB;
	private void Awake()
	{
		this.rope = base.GetComponent<Rope>();
		this.dangles = base.GetComponentsInChildren<DangleAttatchChecker>(false);
	}
	private void Start()
	{
		this.configureDangle();
	}
	private void configureDangle()
	{
		if (this.useTriggersInsteadOfColliders)
		{
			for (int i = 0; i < this.dangles.Length; i++)
			{
				this.dangles[i].dangleCollider.isTrigger = true;
			}
		}
		for (int i = 0; i < this.dangles.Length; i++)
		{
			// Link i hangs from link i-1's attachPoint, given in that link's local space. The
			// connected anchor is not auto-configured, so Unity does not recompute it from the
			// current pose.
			if (i > 0)
			{
				this.dangles[i].mainJoint.connectedBody = this.dangles[i - 1].body;
				this.dangles[i].mainJoint.autoConfigureConnectedAnchor = false;
				this.dangles[i].mainJoint.anchor = Vector2.zero;
				this.dangles[i].mainJoint.connectedAnchor = this.dangles[i - 1].attachPoint.localPosition;
			}
			else
			{
				// The first link is snapped onto this object's origin so the chain starts at the
				// controller.
				this.dangles[i].transform.localPosition = Vector2.zero;
				this.dangles[i].mainJoint.anchor = Vector2.zero;
			}
			// Only the last link, and only when it has a second hinge, gets that hinge anchored at
			// its own attach point.
			if (i == this.dangles.Length - 1 && this.dangles[i].hingeJoints.Length > 1)
			{
				this.dangles[i].hingeJoints[1].anchor = this.dangles[i].attachPoint.localPosition;
				if (!this.movingDangle)
				{
					this.dangles[i].hingeJoints[1].connectedBody = null;
					this.dangles[i].distanceJoint.enabled = false;
				}
				else
				{
					this.dangles[i].hingeJoints[1].connectedBody = this.movingDangleConnectedBodyB;
					this.dangles[i].hingeJoints[1].connectedAnchor = this.movingDangleConnectedBodyB.transform.position - this.dangles[i].attachPoint.position;
				}
			}
			if (!this.movingDangle)
			{
				this.dangles[i].distanceJoint.connectedBody = null;
			}
			this.dangles[i].distanceJoint.autoConfigureConnectedAnchor = false;
			// When the rope hangs its last segment, the links past the midpoint measure their
			// limit from the rope's far end. With 6 links, half is 3, so links 4 and 5 use the far
			// end.
			if (this.rope.HangLastSegment && i > this.dangles.Length / 2)
			{
				this.dangles[i].distanceJoint.anchor = this.dangles[i].attachPoint.transform.localPosition;
				if (!this.movingDangle)
				{
					// With no connected body, this anchor is a world point: this object's position
					// offset by the rope's last node.
					this.dangles[i].distanceJoint.connectedAnchor = base.gameObject.transform.position + this.rope.nodes[this.rope.nodes.Count - 1];
				}
				else
				{
					this.dangles[i].distanceJoint.connectedBody = this.movingDangleConnectedBodyB;
					this.dangles[i].distanceJoint.connectedAnchor = this.movingDangleConnectedBodyB.transform.position - this.dangles[i].attachPoint.position;
				}
				if (i == this.dangles.Length - 1)
				{
					this.dangles[i].distanceJoint.distance = 0f;
				}
				else
				{
					// The limit mirrors a link in the first half, at index 2*half - i, which the
					// loop has already set. With 6 links, link 4 copies link 2's distance and adds
					// the padding.
					this.dangles[i].distanceJoint.distance = this.dangles[this.dangles.Length / 2 - (i - this.dangles.Length / 2)].distanceJoint.distance + this.distancePerObjectPadding;
				}
			}
			else
			{
				this.dangles[i].distanceJoint.anchor = Vector2.zero;
				if (!this.movingDangle)
				{
					this.dangles[i].distanceJoint.connectedAnchor = base.gameObject.transform.position;
				}
				else
				{
					this.dangles[i].distanceJoint.connectedBody = this.movingDangleConnectedBodyA;
					this.dangles[i].distanceJoint.connectedAnchor = Vector2.zero;
				}
				if (i == 0)
				{
					this.dangles[i].distanceJoint.distance = 0f;
				}
				else
				{
					// Limits accumulate down the chain: the previous limit, plus the previous
					// link's attach-point y scaled by its localScale.y, plus padding. For example,
					// 0.3 + 0.2*1 + 0.025 = 0.525.
					this.dangles[i].distanceJoint.distance = this.dangles[i - 1].distanceJoint.distance + this.dangles[i - 1].attachPoint.localPosition.y * this.dangles[i - 1].transform.localScale.y + this.distancePerObjectPadding;
				}
			}
			this.dangles[i].distanceJoint.autoConfigureDistance = false;
			// With maxDistanceOnly, a link may come closer to its anchor but never farther than
			// this limit, like slack rope.
			this.dangles[i].distanceJoint.maxDistanceOnly = true;
			if (this.movingDangle && !this.movingDangleUseDistanceJoints)
			{
				// For moving dangles without distance joints, the joint is destroyed after being
				// configured, so the values set above have no effect.
				UnityEngine.Object.Destroy(this.dangles[i].distanceJoint);
			}
			if (this.useAutoMass)
			{
				this.dangles[i].body.useAutoMass = true;
			}
			else if (this.overideMass != 0f)
			{
				this.dangles[i].body.mass = this.overideMass;
			}
			if (this.linearDrag > 0f)
			{
				this.dangles[i].body.drag = this.linearDrag;
			}
		}
		// Constraints are cleared on every link once the loop above has set all the joints,
		// leaving each body free to move and rotate.
		for (int j = this.dangles.Length - 1; j >= 0; j--)
		{
			this.dangles[j].body.constraints = RigidbodyConstraints2D.None;
		}
	}
	private void OnValidate()
	{
	}
}
