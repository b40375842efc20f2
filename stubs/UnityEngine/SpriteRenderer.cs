// Stand-in for UnityEngine.SpriteRenderer: keeps the sprite, tint and sorting layer; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		static readonly List<string> layers = new List<string> { "Default" };

		public Sprite sprite;
		public Color color = Color.white;
		public string sortingLayerName = "Default";

		/// <summary>The sorting layer's number: the order in which its name was first met.</summary>
		public int sortingLayerID
		{
			get
			{
				if (!layers.Contains(sortingLayerName)) layers.Add(sortingLayerName);
				return layers.IndexOf(sortingLayerName);
			}
			set => sortingLayerName = layers[value];
		}
	}
}
