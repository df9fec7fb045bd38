/*
 * Describes one media item and sorts it into an augmented-reality category from its paths and
 * extension. SetWebPath stores the web path and takes Extension from the text after its last dot.
 * GetArType then uses that extension and the web path. GetLocalPath appends the same extension to
 * Path, so SetWebPath should run before either call.
 */
using UnityEngine;
using System;
using System.Linq;
using Vuforia;
using System.IO;


/**
 * Media Class
 * */
[System.Serializable]
public class Media
{

	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, so Id starts somewhere from 10000
	/// to 99998.
	/// </summary>
	public Media(){
		this.Id = UnityEngine.Random.Range (10000,99999); 
		this.IsLoaded = false;
		this.GIFInfo = null;

	}

	[SerializeField]
	public int Id {
		get;
		set;
	}

	[SerializeField]
	public string Name {
		get;
		set;
	}

	[SerializeField]
	public string Path {
		get;
		set;
	}

	[SerializeField]
	public string WebPath {
		get;
		set;
	}

	[SerializeField]
	public string Extension {
		get;
		set;
	}

	[SerializeField]
	public string Description {
		get;
		set;
	}

	[SerializeField]
	public int Type {
		get;
		set;
	}

	[SerializeField]
	public string ExtraInfoString {
		get;
		set;
	}

	[SerializeField]
	public Media3DInfos ExtraInfo
	{
		get;
		set;
	}

	[SerializeField]
	public MediaGIF GIFInfo {
		get;
		set;
	}

	[SerializeField]
	public bool IsAr {
		get;
		set;
	}

	[SerializeField]
	public bool IsLoaded {
		get;
		set;
	}

	[SerializeField]
	public WaypointContent WaypointContent {
		get;
		set;
	}

	public void SetWebPath(string Path)
	{
		this.WebPath = Path;

		// Example: "a/b.model.fbx" splits into three parts and Extension becomes ".fbx". A path
		// with no dot yields a dot followed by the whole path.
		string [] arrayPath = Path.Split (new char[]{ '.' });

		this.Extension = '.' + arrayPath [arrayPath.Length - 1];
	}

	public bool IsModelFile ()
	{
		if (Extension == null) 
			return false;
		else
			return (Extension.ToLower ().Contains (".obj") || Extension.ToLower ().Contains (".3ds") || Extension.ToLower ().Contains (".fbx") || Extension.ToLower ().Contains (".dae") || Extension.ToLower().Contains(".blend") );
	}

	public bool IsPolyGoogleMedia(){
		return WebPath.Contains("poly://");
	}

	public bool IsImageGIF ()
	{
		// This matches only all-lowercase or all-uppercase ".gif" anywhere in WebPath, not mixed
		// case.
		return (WebPath.Contains (".gif") || WebPath.Contains (".GIF"));
	}

	public ArMediaType GetArType ()
	{

		if (IsPolyGoogleMedia())
			return ArMediaType.POLY;
		else if (IsModelFile ())
			return ArMediaType.MODEL;
		else if (IsImageGIF ())
			return ArMediaType.IMAGE_GIF;
		else if (Extension.ToLower ().Contains (".png") || Extension.ToLower ().Contains (".jpg") || Extension.ToLower ().Contains (".jpeg"))
			return ArMediaType.IMAGE;
		else
			return ArMediaType.UNKNOWN;
	}

	public string GetLocalPath ()
	{
		return Path + Extension;
	}

	public override string ToString ()
	{
		return "Media [Id=" + Id + ",Name=" + Name + ",Path=" + Path + ",WebPath=" + WebPath + ",Extension=" + Extension + ",Description=" + Description + ",Type=" + Type + ",ExtraInfo=" + ExtraInfo + ",IsAr=" + IsAr + ",WaypointContent=" + WaypointContent + "]";
	}
}
