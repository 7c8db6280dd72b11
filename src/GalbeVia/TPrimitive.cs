namespace GalbeVia
{
	/// <summary>
	/// Клетка с моделью-примитивом, повёрнутой на CurDir* четвертей оборота по осям.
	/// </summary>
	public class TPrimitive : TCube
	{
		public int CurDirX;
		public int CurDirY;
		public int CurDirZ;

		public TPrimitive()
		{
			CurrentRelief = Reliefs.rlfPrimitive;
		}

		public TPrimitive(Position position, int dirX, int dirY, int dirZ, string material, string primitive, int materialColor, bool solid)
			: base(position, solid ? Reliefs.rlfPrimitive : Reliefs.rlfNone, material, Directions.dirNull, primitive)
		{
			CurDirX = dirX;
			CurDirY = dirY;
			CurDirZ = dirZ;
			CurMaterialColor = materialColor;
		}
	}
}
