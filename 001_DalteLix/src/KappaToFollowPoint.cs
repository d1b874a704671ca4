/*
 * Moves a firefly-like brain each frame toward a target and wobbles it once it has caught up. With
 * no torch set, an intermediate point steps toward the target plus an offset at speedTarget. A
 * cos/sin wobble is blended in only while the transform is within 0.1 of that point. With a torch
 * set, the brain instead bounces between the swarm origin and the torch. setFollowTiny and
 * setEssaim clear the torch and set the target, offset and speed; setEssaim also turns the light
 * off.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using VisualInfo = KappaVisualInfo;

public class KappaToFollowPoint : KappaBase
{
	[SerializeField] private Light2D localLight;

	bool isLeader;

	public Vector2 dltRange = new Vector2(1.0f, 2.0f);
	float dltSpeed;
	public float maxSpeedEssaim = 2.0f;
	public float maxSpeedSolo = 2.0f;

	[Header("movement : intermediate")]
	[SerializeField, ReadOnly] float speedTarget;


	public float fireflyLeaderSpeedModificator = 2.0f;

	[Header("oscillation")]
	[Range(1.0f, 5.0f)]
	public float verticalSpeed;
	[Range(1.0f, 5.0f)]
	public float horizontalSpeed;
	[Range(0.0f, 1.0f)]
	[SerializeField, ReadOnly]
	public float verticalAmplitude;
	[Range(0.0f, 1.0f)]
	[SerializeField, ReadOnly]
	public float horizontalAmplitude;

	float timeOffset;
	float timeBeforeCheck = 1.0f; // control when we can alllow oscillation while looking for a target.

	[SerializeField, Tooltip("point that firefly is trying to follow"), ReadOnly]
	Vector2 intermediatePoint;
	Vector2 oscillation;
	[SerializeField, ReadOnly]
	Transform target;


	Vector2 targetOffset;

	private float elapsedTime = 0;

	private bool _isMoving;

	private OisterFireflyTorch torchToFollow;
	private Transform essaimOrigin;

	public OisterFireflyTorch testTorch;
	public Transform testEssaim;
	public Transform testTiny;


	public override void EarlyInit()
	{
		base.EarlyInit();
		// A speed bonus and a phase offset are drawn once per instance, so fireflies sharing a
		// target don't move in lockstep.
		dltSpeed = UnityEngine.Random.Range(dltRange.x, dltRange.y);
		timeOffset = UnityEngine.Random.Range(0.0f, 100.0f);
	}

	public void setFollowTiny(BrainCritterTiny tiny)
	{
		var tiny_pivotFirefly = tiny.GetConcreteCapacityOfType<KappaVisualInfo>().fireflyPivot;
		setFollow(tiny_pivotFirefly);
		getLight().enabled = tiny != null;

		verticalAmplitude = UnityEngine.Random.Range(0.0f, 1.0f);
		horizontalAmplitude = UnityEngine.Random.Range(0.0f, 1.0f);
	}
	public void setFollowTorch(OisterFireflyTorch torch, Transform origin)
	{
		torchToFollow = torch;
		essaimOrigin = origin;
	}

	void oscilleTowardsTorch()
	{
		// PingPong over 0.25 keeps t between 0 and 0.25, so the brain travels only the first
		// quarter of the way toward the torch and back.
		float t = Mathf.PingPong(Time.time, 0.25f);
		var point = Vector2.Lerp(essaimOrigin.position, torchToFollow.transform.position, t);
		brain.position = point;
	}


	public void setEssaim(Transform pivotEssaim, float essaimSpeed)
	{
		torchToFollow = null;

		target = pivotEssaim;
		// Non-leaders scatter within a 1.33 radius of the swarm pivot, while the leader sits on
		// it; setLeader must come before setEssaim to have this effect.
		targetOffset = UnityEngine.Random.insideUnitCircle * 1.33f;
		if(this.isLeader)
			targetOffset = Vector2.zero;

		// With a modificator of 2 and essaimSpeed 3, the leader moves at 6 and the others at 1.5
		// plus their own dltSpeed.
		if(this.isLeader) speedTarget = essaimSpeed * fireflyLeaderSpeedModificator;
		else
		{
			speedTarget = essaimSpeed / fireflyLeaderSpeedModificator;
			speedTarget += dltSpeed;
		}

		getLight().enabled = false;

	}
	public void setLeader()
	{
		this.isLeader = true;
	}
	void setFollow(Transform pivotTiny)
	{
		torchToFollow = null;
		target = pivotTiny;
		targetOffset = Vector2.zero;
		speedTarget = this.maxSpeedSolo + dltSpeed;
	}


	Vector2 updateIntermediatePoint()
	{
		if(target == null) return Vector2.zero;
		// MoveTowards caps each step at speedTarget times deltaTime, so the point never overshoots
		// its target.
		intermediatePoint = Vector2.MoveTowards(intermediatePoint, target.position + (Vector3) targetOffset, speedTarget * Time.deltaTime);
		return intermediatePoint;
	}
	bool canOscillate()
	{
		return Vector2.Distance(this.transform.position, intermediatePoint) < 0.1f;
	}
	Vector2 updateOscillation()
	{
		float speed = Time.time + timeOffset;
		Vector2 o = Vector2.zero;
		if(this.canOscillate())
		{
			o.x = horizontalAmplitude * Mathf.Cos(horizontalSpeed * speed);
			o.y = verticalAmplitude * Mathf.Sin(verticalSpeed * speed);


		}

		// The wobble eases toward its target at up to 3 units per second, including back to zero
		// when the firefly falls behind the point.
		oscillation = Vector2.MoveTowards(oscillation, o, (Time.deltaTime * 3.0f));
		return oscillation;
	}



	public override void updateKappa(float dt)
	{
		base.updateKappa(dt);
		if(torchToFollow == null)
		{
			var I = updateIntermediatePoint();
			var Os = updateOscillation();
			var p = I + Os;
			brain.position = p;
		}
		else
		{
			oscilleTowardsTorch();
		}

		if(canOscillate())
		{
			elapsedTime += Time.deltaTime;
			if(!(elapsedTime > timeBeforeCheck))
				elapsedTime = 0;
		}


	}
	public Light2D getLight()
	{
		return localLight;
	}

}
