using System.Collections.Generic;

namespace GalbeVia
{
	/// <summary>
	/// Клетка карты: рельеф, материал и имена объектов, стоящих в ней.
	/// </summary>
	public class TCube
	{
		public Position CurPosition;
		public Reliefs CurrentRelief;
		public List<string> MasNamebject = new List<string>();
		public string CurMaterial = string.Empty;
		public int CurMaterialColor = -1;
		public Directions CurDir;
		public string primitiveName = string.Empty;
		public int levelConstructObject;
		// Текстуры граней куба без общего материала (CurMaterial пуст)
		public string matX_m, matX_p, matY_m, matY_p, matZ_m, matZ_p;

		public TCube()
		{
		}

		public TCube(Position position, Reliefs relief, string material, Directions direction, string primitive)
		{
			CurPosition = position;
			CurrentRelief = relief;
			CurMaterial = material;
			CurDir = direction;
			primitiveName = primitive;
		}

		public void AddObject(string name)
		{
			MasNamebject.Add(name);
		}

		/// <summary>
		/// Имени может уже не быть (подобранный ресурс), тогда ничего не меняется.
		/// </summary>
		public void DelObject(string name)
		{
			MasNamebject.Remove(name);
		}

		/// <summary>
		/// Можно ли пройти через грань клетки в сторону direction.
		/// </summary>
		public virtual bool IsAccessTransition(Directions direction)
		{
			return true;
		}

		/// <summary>
		/// Можно ли выйти из клетки через грань в сторону direction.
		/// </summary>
		public virtual bool IsAccessExitTransition(Directions direction)
		{
			return true;
		}
	}
}
