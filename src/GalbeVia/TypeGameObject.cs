namespace GalbeVia
{
	/// <summary>
	/// Вид игрового объекта. Номера 0-11 - коды объектов в условиях программы (Телепорт 0,
	/// Переключатель 1, Кристаллы 2, Барьер 3, Сборщик 6, Паразит 10, Мина 11).
	/// </summary>
	public enum TypeGameObject
	{
		tgoTeleport = 0,
		tgoSwitch = 1,
		tgoResource = 2,
		tgoBarrier = 3,
		tgoPlayer = 4,
		tgoHuman = 5,
		tgoPicker = 6,
		tgoEnergyBot = 7,
		tgoScout = 8,
		tgoTurret = 9,
		tgoLamp = 10,
		tgoTrap = 11,
		tgoRobot = 12,
		tgoDefender = 13,
		tgoRepairer = 14,
		tgoWarrior = 15,
		tgoNone = 16
	}
}
