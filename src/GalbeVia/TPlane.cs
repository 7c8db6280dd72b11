namespace GalbeVia
{
	/// <summary>
	/// Клетка с плоской плиткой, повёрнутой на CurDir* четвертей оборота по осям.
	/// </summary>
	public class TPlane : TCube
	{
		public int CurDirX;
		public int CurDirY;
		public int CurDirZ;

		public TPlane()
		{
			CurrentRelief = Reliefs.rlfPlane;
		}

		public TPlane(Position position, int dirX, int dirY, int dirZ, string material, string primitive, int materialColor)
			: base(position, Reliefs.rlfPlane, material, Directions.dirNull, primitive)
		{
			CurDirX = dirX;
			CurDirY = dirY;
			CurDirZ = dirZ;
			CurMaterialColor = materialColor;
		}
	}
}
