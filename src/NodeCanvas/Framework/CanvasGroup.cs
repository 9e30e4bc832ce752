/*
 * Serializable named rectangle with a color. The two-argument constructor leaves color at its
 * default.
 */
using UnityEngine;

namespace NodeCanvas.Framework
{
	[System.Serializable]
	public class CanvasGroup
	{
		public string name;
		public Rect rect;
		public Color color;

		public CanvasGroup()
		{
		}

		public CanvasGroup(Rect rect, string name)
		{
			this.rect = rect;
			this.name = name;
		}
	}
}
