namespace GalbeVia
{
	/// <summary>
	/// Скрытый объект, которого не видно, пока его не обнаружит сканер.
	/// </summary>
	public interface IVisibility
	{
		void Detect();

		void ResetVisible();

		bool IsDetect();

		void InitialVisibility();
	}
}
