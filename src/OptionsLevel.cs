using System.Collections.Generic;
using GalbeVia;

public class OptionsLevel
{
	/// <summary>
	/// Settings for one exit point. The copy constructor copies the dictionaries, not just the
	/// references.
	/// </summary>
	public class PropertyExitPoint
	{
		/// <summary>
		/// -1 is the default when no target level is set.
		/// </summary>
		public int nextLevelByPosition = -1;
		public Dictionary<string, Dictionary<string, int>> changePropertyPlayers; // имя, обрабатыватель, значение
		public Dictionary<string, int> indexStartPosition;

		public PropertyExitPoint() { }
		public PropertyExitPoint(PropertyExitPoint parentObject)
		{
			this.nextLevelByPosition = parentObject.nextLevelByPosition;

			// Копирование изменений в объект
			this.changePropertyPlayers = new Dictionary<string, Dictionary<string, int>>();
			// An exit point that changes no player properties may have none; so may
			// indexStartPosition.
			if (parentObject.changePropertyPlayers != null)
			foreach (var kvp in parentObject.changePropertyPlayers)
			{
				// Inner dictionaries are copied so edits to the copy do not reach the parent.
				var copyDictionary = new Dictionary<string, int>(kvp.Value);
				this.changePropertyPlayers.Add(kvp.Key, copyDictionary);
			}

			// Копирование начальных позиций в объект
			if (parentObject.indexStartPosition != null)
			{
				this.indexStartPosition = new Dictionary<string, int>(parentObject.indexStartPosition);
			}
		}
	}

	public enum TypeTransition
	{
		nextListId,
		byPosition,
	}

	public TypeTransition currentTypeTransition;
	public Dictionary<Position, PropertyExitPoint> exitPoints;
	public Dictionary<int, Position> startPositions;

	public PropertyExitPoint globalExitPoint;
}
