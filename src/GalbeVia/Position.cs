namespace GalbeVia
{
	/// <summary>
	/// Клетка карты (z - высота). Сравнивается по значению: позиция - ключ словарей карты и точек
	/// выхода, поэтому позицию, уже ставшую ключом, не меняют.
	/// </summary>
	public class Position
	{
		public int x;
		public int y;
		public int z;

		public Position()
		{
		}

		public Position(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Position(Position position)
		{
			x = position.x;
			y = position.y;
			z = position.z;
		}

		public Position Top()
		{
			return new Position(x, y, z + 1);
		}

		public Position Bottom()
		{
			return new Position(x, y, z - 1);
		}

		public override bool Equals(object obj)
		{
			Position other = obj as Position;
			return other != null && other.x == x && other.y == y && other.z == z;
		}

		public override int GetHashCode()
		{
			return (x * 397 ^ y) * 397 ^ z;
		}

		public override string ToString()
		{
			return x + "," + y + "," + z;
		}
	}
}
