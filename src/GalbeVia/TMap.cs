using System.Collections.Generic;

namespace GalbeVia
{
	/// <summary>
	/// Трёхмерная карта уровня. Клетки создаются по первому обращению (пустыми), границы max*
	/// не входят в карту. Север - y-1, восток - x+1, юг - y+1, запад - x-1, верх - z+1.
	/// </summary>
	public class TMap
	{
		public Dictionary<Position, TCube> Map = new Dictionary<Position, TCube>();
		public int maxX;
		public int maxY;
		public int maxZ;
		public int minX;
		public int minY;
		public int minZ;

		/// <summary>
		/// Границы по клеткам карты (после загрузки из JSON) и ещё один слой над верхней клеткой: на
		/// верхних кубах стоят роботы, как в текстовых уровнях (GenerLevelParse).
		/// </summary>
		public void Initial()
		{
			if (Map.Count == 0)
				return;
			minX = minY = minZ = int.MaxValue;
			maxX = maxY = maxZ = int.MinValue;
			foreach (Position p in Map.Keys)
			{
				if (p.x < minX) minX = p.x;
				if (p.y < minY) minY = p.y;
				if (p.z < minZ) minZ = p.z;
				if (p.x + 1 > maxX) maxX = p.x + 1;
				if (p.y + 1 > maxY) maxY = p.y + 1;
				if (p.z + 2 > maxZ) maxZ = p.z + 2;
			}
		}

		public TCube ToPositionCube(Position position)
		{
			TCube cube;
			if (!Map.TryGetValue(position, out cube))
			{
				cube = new TCube(new Position(position), Reliefs.rlfNone, string.Empty, Directions.dirNull, string.Empty);
				Map.Add(cube.CurPosition, cube);
			}
			return cube;
		}

		public TCube ToCoordinateCube(int x, int y, int z)
		{
			return ToPositionCube(new Position(x, y, z));
		}

		/// <summary>
		/// Клетка, в которую ведёт шаг move из from (cmdNone - та же клетка); false за краем карты.
		/// </summary>
		public bool GoPosition(Position from, Commands move, out TCube cube, bool flag = false)
		{
			Position to = new Position(from);
			switch (move)
			{
				case Commands.cmdMoveForward: to.y--; break;
				case Commands.cmdMoveBackward: to.y++; break;
				case Commands.cmdMoveRight: to.x++; break;
				case Commands.cmdMoveLeft: to.x--; break;
				case Commands.cmdMoveTop: to.z++; break;
				case Commands.cmdMoveBottom: to.z--; break;
			}
			cube = null;
			if (to.x < minX || to.x >= maxX || to.y < minY || to.y >= maxY || to.z < minZ || to.z >= maxZ)
				return false;
			cube = ToPositionCube(to);
			return true;
		}
	}
}
