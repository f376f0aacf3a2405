using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Looks up what the running scenes hold by path "Name/Child/...": every root and every object
/// under it named as the path's first part.
/// </summary>
public static class Scene
{
	/// <summary>
	/// The objects at the path, oldest first: the active ones, or all when inactive is set.
	/// </summary>
	public static List<GameObject> All(string path, bool inactive = false)
	{
		string[] names = path.Split('/');
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject root in Engine.RootObjects())
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(inactive))
			{
				if (t.name == names[0] && (inactive || t.gameObject.activeInHierarchy))
				{
					Transform child = names.Length > 1 ? t.Find(path.Substring(names[0].Length + 1)) : t;
					if (child != null && (inactive || child.gameObject.activeInHierarchy))
					{
						found.Add(child.gameObject);
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// The newest object at the path, or null.
	/// </summary>
	public static GameObject Find(string path, bool inactive = false)
	{
		return All(path, inactive).LastOrDefault();
	}

	public static string Text(string path, bool inactive = false)
	{
		GameObject found = Find(path, inactive);
		Assert.NotNull(found);
		return found.GetComponent<TextMesh>().text;
	}

	public static string Sprite(string path, bool inactive = false)
	{
		GameObject found = Find(path, inactive);
		Assert.NotNull(found);
		return found.GetComponent<tk2dSprite>().CurrentSpriteName;
	}
}
