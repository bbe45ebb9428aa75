/*
 * Manages one highway layout as a pool of segment copies placed end to end. Awake triples every
 * active child segment under segmentsTransform, numbers the pool and gathers the renderers tagged
 * Road. Show applies this highway's fog color and lightmaps, hides the whole pool and places one
 * random segment at a fixed start pose. SpawnNextSegment then keeps at most three segments visible
 * by hiding the oldest ones and attaching a random hidden copy at the last segment's end
 * transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Highway : MonoBehaviour
{
	public int id;
	public string displayName;
	public Transform segmentsTransform;
	public int cost = 1000;
	
	public Color fogColor;
	public Texture2D[] lightmaps;
	
	List<HighwaySegment> segmentsList = new List<HighwaySegment>();
	List<HighwaySegment> visibleSegmentsList = new List<HighwaySegment>();
	List<Renderer> roadRenderers = new List<Renderer>();
	Vector3 initialHighwayPos;
	Quaternion initialHighwayRot;
	
	public List<Renderer> RoadRenderers
	{
		get { return roadRenderers; }
	}
	
	void Awake ()
	{
		// Fixed local start pose for the first segment, turned 180 degrees about y.
		initialHighwayPos = new Vector3(0, -5.1f, 31.24525f);
		initialHighwayRot = Quaternion.Euler(0, -180, 0);
		
		foreach(Transform segmentTrans in segmentsTransform)
		{
			if ( !segmentTrans.gameObject.active ) {
				continue; }
			
			HighwaySegment segment1 = segmentTrans.GetComponent<HighwaySegment>();
			// Two clones per authored segment mean at least one hidden copy remains even when
			// three are shown and the highway has a single authored segment.
			HighwaySegment segment2 = Instantiate(segment1);
			HighwaySegment segment3 = Instantiate(segment1);
			
			segment1.Highway = this;
			segment2.Highway = this;
			segment3.Highway = this;
			
			segmentsList.Add(segment1);
			segmentsList.Add(segment2);
			segmentsList.Add(segment3);
		}
		
		int segNum = 1;
		foreach(HighwaySegment seg in segmentsList)
		{
			// Clones are moved under segmentsTransform, and every pool entry gets its 1-based pool
			// index appended to its name.
			seg.transform.parent = segmentsTransform;
			seg.transform.name += " " + segNum;
			segNum++;
		}
		
		Transform[] roads = (from c in GetComponentsInChildren<Transform>() where c.gameObject.tag == "Road" select c).ToArray();
		foreach(Transform trans in roads)
		{
			roadRenderers.Add(trans.renderer);
		}
	}
	
	public void Show()
	{
		if ( RenderSettings.fog ) {
			RenderSettings.fogColor = fogColor; }
		
		if ( lightmaps.Length > 0 ) {
			LightmapData[] lightmapData = new LightmapData[lightmaps.Length];
			
			for (int ii = 0; ii < lightmaps.Length; ii++)
	        {
	            lightmapData[ii] = new LightmapData();
	            lightmapData[ii].lightmap = lightmaps[ii];
	        }
	        LightmapSettings.lightmaps = lightmapData;
		}
		
		foreach(HighwaySegment seg in segmentsList)
		{
			seg.Hide();
		}

		HighwaySegment segment = null;
		List<HighwaySegment> tempSegmentList = new List<HighwaySegment>(segmentsList);
		tempSegmentList.Remove(segment);
		
		segment = tempSegmentList[Random.Range(0, tempSegmentList.Count)];
		segment.Show();

		segment.transform.localPosition = initialHighwayPos;
		segment.transform.localRotation = initialHighwayRot;
		
		Debug.Log("current seg " + segment.transform.name);
		visibleSegmentsList.Clear();
		visibleSegmentsList.Add(segment);
	}
	
	public void SpawnNextSegment()
	{
		// Trims the visible list to its two newest segments, so at most three are shown once the
		// new one is added; with one or two visible, nothing is hidden.
		while( visibleSegmentsList.Count > 2 )
		{
			HighwaySegment visibleSegment = visibleSegmentsList[0];
			visibleSegment.Hide();
			
			visibleSegmentsList.RemoveAt(0);
		}
		
		List<HighwaySegment> tempSegmentList = new List<HighwaySegment>(segmentsList);
		// Only hidden segments are candidates, so a segment already on screen is never
		// repositioned.
		tempSegmentList.RemoveAll(a=>a.Visible);
		
		// Requires Show to have run first; with an empty visible list this index would be -1.
		HighwaySegment lastSegment = visibleSegmentsList[visibleSegmentsList.Count-1];
		
		HighwaySegment nextSegment = tempSegmentList[Random.Range(0, tempSegmentList.Count)];
		nextSegment.transform.position = lastSegment.end.position;
		nextSegment.transform.rotation = lastSegment.end.rotation;
		nextSegment.Show();
		
		visibleSegmentsList.Add(nextSegment);
	}
	
	public void RemoveColliders()
	{
		foreach(HighwaySegment seg in segmentsList)
		{
			// Each pooled segment must have a child named Colliders for this lookup.
			Collider[] colliders = seg.transform.Find("Colliders").GetComponentsInChildren<Collider>();
			foreach(Collider col in colliders)
			{
				Destroy(col);
			}
		}
	}
	
	public void RemoveSigns()
	{
		foreach(HighwaySegment seg in segmentsList)
		{
			Sign[] signs = seg.gameObject.GetComponentsInChildren<Sign>();
			foreach(Sign sign in signs)
			{
				Destroy(sign.gameObject);
			}
			
	    }
	}
	
	public Transform EndTransform()
	{
		foreach(HighwaySegment seg in segmentsList)
		{
			if ( seg.IsCurrent() ) {
				return seg.end; }
		}
		Debug.Log("didn't find current highway");
		return null;
    }
	
	public float RoadHeight()
	{
		// Uses the first pool entry's world height as the road level for every segment.
		return segmentsList[0].transform.position.y;
	}
	
	public HighwaySegment CurrentSegment()
	{
		foreach(HighwaySegment seg in segmentsList)
		{
			if ( seg.IsCurrent() ) {
				return seg; }
		}
		
		Debug.Log("Error, no segments active");
		return null;
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
}
