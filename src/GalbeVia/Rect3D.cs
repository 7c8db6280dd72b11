namespace GalbeVia
{
	/// <summary>
	/// Область карты: от x, y, z на xh, yh, zh клеток (верхняя граница не входит).
	/// </summary>
	public class Rect3D
	{
		public int x;
		public int xh;
		public int y;
		public int yh;
		public int z;
		public int zh;

		public Rect3D()
		{
		}

		public Rect3D(int x, int xh, int y, int yh, int z, int zh)
		{
			this.x = x;
			this.xh = xh;
			this.y = y;
			this.yh = yh;
			this.z = z;
			this.zh = zh;
		}
	}
}
