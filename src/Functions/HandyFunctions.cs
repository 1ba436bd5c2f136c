/*
 * Static helpers for gameplay code: vector geometry (projecting a point onto a line and getting a
 * signed angle between 2D vectors), debug circle drawing, and recursive walks down a GameObject's
 * children that set sprite alpha, set sorting layers, set particle looping or stop particle
 * systems. Two helpers read the current ragdoll from Game.instance to report whether it is held by
 * a weapon; they differ in how exclusions are passed. None of the methods keep state; each works
 * on its arguments or on the ragdoll at the moment of the call.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandyFunctions {
	public static Vector3 NearestPointOnLine(Vector3 a, Vector3 b, Vector3 pnt, bool segmentCheck = false, bool drawDots = false)
	{
		Vector3 ab = b-a;
		Vector3 ab_normalized = ab.normalized;
		Vector3 ap = pnt-a;
		// This is the signed length of ap's projection along ab, in world units. Example:
		// a=(0,0,0), b=(4,0,0), pnt=(1,3,0) gives 1, so closestPnt is (1,0,0).
		float vap_dot_vab = Vector3.Dot(ap, ab_normalized);
		Vector3 closestPnt = a + ab_normalized * vap_dot_vab;
		
		if (segmentCheck) 
		{
			// Dividing by the length of ab turns the projection into a fraction of the segment: 0
			// at a and 1 at b. In the example 1/4 = 0.25 keeps the projected point, while
			// pnt=(6,1,0) gives 1.5 and clamps to b. When a equals b, the normalized vector is
			// zero, so 0/0 is NaN, both tests fail and a is returned.
			float distanceToA = vap_dot_vab / ab.magnitude;
			if (distanceToA < 0)
				closestPnt = a;
			if (distanceToA > 1)
				closestPnt = b;
		}
		
		return closestPnt;
	}
	
	public static void DrawCircle(Vector3 pos, float radius, int segments, Color color)
	{
		// Draws a circle with debug lines.
		// Circle is defined with center, radius and total number of segments to approximate the circle with.
		float angle = 0f;
		// With segments = 4 the step is PI/2 and a square is drawn. With zero or fewer segments
		// the loop does not run and nothing is drawn.
		float angle_increment = (2*Mathf.PI) / (float)segments;
		
		for (int i = 0; i < segments; i++)
		{
			// Points lie in the XY plane around pos, and take pos's z.
			Vector3 vector1 = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0)*radius+pos;
			Vector3 vector2 = new Vector3(Mathf.Cos((angle + angle_increment)), Mathf.Sin((angle + angle_increment)), 0)*radius+pos;
			
			Debug.DrawLine(vector1, vector2, color);
			
			angle += angle_increment;
		}
	}
	
	public static float AngleBetweenVector(Vector2 vec1, Vector2 vec2)
	{
		Vector2 perp = new Vector2(-vec1.y, vec1.x);
		// perp is vec1 rotated 90 degrees counterclockwise, and Vector2.Angle is unsigned (0 to
		// 180). The dot product supplies the sign. Example: vec1=(1,0) and vec2=(0,1) give +90;
		// vec2=(0,-1) gives -90.
		float dir = (Vector2.Dot(perp, vec2) < 0) ? -1 : 1;
		
		return Vector2.Angle(vec1, vec2) * dir;
	}
	
	public static void SetAlphaRecursevly(GameObject obj, float alpha)
	{
		SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
		if(renderer != null)
			renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);


		// Recurses depth-first, so every descendant is visited and not only direct children.
		foreach(Transform t in obj.transform)
		{
			SetAlphaRecursevly(t.gameObject, alpha);
		}
	}
	
	// Recursive sorting order change
	public static void SetSortingLayerRecursively(GameObject obj, string name, int layerOffset = 0)
	{
		SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
		if(renderer != null)
		{
			// The offset is added at every level instead of being assigned, so an offset of 0
			// keeps existing orders and changes only the layer.
			renderer.sortingOrder += layerOffset;
			renderer.sortingLayerName = name;
		}
		
		Transform t = obj.transform;
		int count = t.childCount;
		for(int i = 0; i < count; i++)
		{
			SetSortingLayerRecursively(t.GetChild(i).gameObject, name, layerOffset);
		}
	}
	
	public static void ParticleSystemLoopRecursevly(GameObject obj, bool val)
	{
		ParticleSystem ps = obj.GetComponent<ParticleSystem>();
		if(ps != null)
		{
			ps.loop = val;
		}

		Transform t = obj.transform;
		int count = t.childCount;
		for(int i = 0; i < count; i++)
		{
			ParticleSystemLoopRecursevly(t.GetChild(i).gameObject, val);
		}
	}
	
	public static void PlayOneShotWithRandom(AudioSource source, AudioClip clip, float volume, bool randomPitch = true)
	{
		// Unity's bool conversion is false for a null or destroyed source, in which case nothing
		// plays.
		if(source)
		{
			if(randomPitch)
				source.pitch = Random.Range(0.9f, 1.1f);
			source.PlayOneShot(clip, volume);
		}
	}
	
	public static bool IsRagdollHangingOnWeapon(params int[] ignore)
	{
		Ragdoll ragdoll = Game.instance.GetRagdoll();

		// Stays false when there is no ragdoll.
		bool res = false;
		if(ragdoll != null)
		{
			// ignore holds HM_WeaponType values cast to int. Each check is skipped when its type
			// is listed, and listing either HOOK or OVERLORD skips the hook check.
			List<int> ignoreList = new List<int>(ignore);

			if(!ignoreList.Contains((int)HM_WeaponType.DEATH_RAY)) 	res = res || ragdoll.isInDeathRay;
			if(!ignoreList.Contains((int)HM_WeaponType.HOOK) && !ignoreList.Contains((int)HM_WeaponType.OVERLORD)) 			res = res || ragdoll.isOnHook;
			if(!ignoreList.Contains((int)HM_WeaponType.ROCKET)) 		res = res || ragdoll.isOnRocket;
			if(!ignoreList.Contains((int)HM_WeaponType.SPIKES)) 		res = res || ragdoll.IsOnSpikes();
			if(!ignoreList.Contains((int)HM_WeaponType.STAKE)) 		res = res || ragdoll.isOnStake;
			if(!ignoreList.Contains((int)HM_WeaponType.SPEAR))			res = res || ragdoll.isOnSpear;
			if(!ignoreList.Contains((int)HM_WeaponType.WHEEL))			res = res || ragdoll.onWheel != null;
		}

		return res;
	}
	
	
	public static bool IsRagdollHangingOnWeapon1(bool includeHook = true, bool includeWheel = true)
	{
		Ragdoll ragdoll = Game.instance.GetRagdoll();

		bool res = false;
		if(ragdoll != null)
		{
			// Unlike the params variant, this one always checks isOnMovingHook, and checks
			// isOnHook only when includeHook is true.
			res = ragdoll.isInDeathRay || ragdoll.isOnMovingHook || ragdoll.isOnRocket || ragdoll.IsOnSpikes() || ragdoll.isOnStake || 
				ragdoll.isOnSpear;
			
			if(includeHook)
				res = res || ragdoll.isOnHook;

			if(includeWheel)
				res = res || ragdoll.onWheel != null;
		}
		
		return res;
	}
	
	public static void SetMeshRendererSortingOrder(MeshRenderer renderer, string layer, int order)
	{
		renderer.sortingLayerName = layer;
		// The order is assigned outright, not offset.
		renderer.sortingOrder = order;
	}

	public static void StopPS(GameObject particleSystem)
	{
		ParticleSystem ps = particleSystem.GetComponent<ParticleSystem>();
		if(ps)
			ps.Stop();
		
		// childCount is read again on every pass of the loop.
		for(int i =0; i < particleSystem.transform.childCount; i++)
		{
			Transform child = particleSystem.transform.GetChild(i);
			StopPS(child.gameObject);
		}
	}
}
