/*
 * Builds and holds the levels of a competition, keyed by id, and answers level lookups and
 * next-level queries through static members. SetLevels must run first: it stores the competition,
 * generates a level for each task and each subnode task while reporting progress, and in
 * championship mode overrides player start data. Static members reach the storage through
 * instance, which each constructor call replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

public class StorageLevels
{
	public static StorageLevels instance;

	/// <summary>
	/// Static, set by SetLevels and used by TryGetNextLevelId.
	/// </summary>
	private static Competition _competition;

	private readonly Dictionary<int, TLevel> levels;
	/// <summary>
	/// Ids in the order they were added, kept in step with levels.
	/// </summary>
	private readonly List<int> orderLevels;
	private IBuffer buffer;

	private IUdapterGenerLevel levelGenerator;

	public StorageLevels(ref IBuffer buffer)
	{
		levels = new Dictionary<int, TLevel>();
		orderLevels = new List<int>();
		this.buffer = buffer;
		instance = this;
	}

	private void AddLevel(ref TLevel newlevel)
	{
		if (newlevel == null)
		{
			throw new Exception("StorageLevels: Добавляемый уровень равен null.");
		}
		int num = newlevel.id;
		// Both checks throw before anything is stored, so levels and orderLevels stay in step.
		if (levels.TryGetValue(num, out _))
		{
			throw new Exception("StorageLevels: Добавляемый уровень с id:" + num + " в хранилище уже присутствует.");
		}
		levels.Add(num, newlevel);
		orderLevels.Add(num);
	}

	// Получить объект Уровня из хранилища
	public static TLevel GetLevel(int idLevel)
	{
		if (!instance.levels.TryGetValue(idLevel, out var value))
		{
			throw new Exception($"StorageLevels: Уровня с id:{idLevel}в хранилище отсутсвует.");
		}

		return value;
	}

	// Получить id следующего уровеня
	public static bool TryGetNextLevelId(int prevLevelId, out int nextLevelId, bool allowSearchInSubnodes = true)
	{
		var isNextLevelExist = true;
		nextLevelId = -1;
		nextLevelId = _competition.GetNextTaskId(prevLevelId, allowSearchInSubnodes);
		// A next id of -1 from the competition means there is none.
		if (nextLevelId == -1)
			isNextLevelExist = false;
		return isNextLevelExist;
	}

	public void Clear()
	{
		levels.Clear();
		orderLevels.Clear();
	}

	// Генерация массива уровней из самостоятельно созданного соревнования
	public IEnumerator SetLevels(Competition initialCompetition)
	{
		_competition = initialCompetition;
		if(initialCompetition == null)
		{
			throw new Exception("StorageLevels: Переданное соревнование равно null.");
		}

		Clear();

		var taskSet = _competition.GetTasks();
		var subnodeSet = _competition.GetSubnodes();
		var subnodeCount = _competition.GetSubnodesCount();
		var countLevels = taskSet.Count;
		// currentLevelIndex counts each generated level, top or subnode, against this total; with
		// a total of 5, three levels done show 3/5 and a fill of 0.6.
		countLevels += subnodeCount; //Количество ветвей в соревновании
		var currentLevelIndex = 0;
		UIGlobal.SetTextLoadWindow("Загрузка уровней - 0/" + countLevels, false, 0f);
		// Yielding after each update lets the loading window redraw between levels.
		yield return new WaitForEndOfFrame();

		foreach (var curTask in taskSet)
		{
			currentLevelIndex++;
			// Определяем тип задача или решение
			var isJSONMap = curTask.Value.IsJsonMap();

			// В зависимости от типа задачи(json или текст из квантора) запускаем генерацию
			if (isJSONMap)
			{
				levelGenerator = new JSONGenerationLevel();
			}
			else
			{
				levelGenerator = new GenerLevelParse();
			}

			// Если это задача то генерирующий объект создает TLevel и корректирует начальные свойства
			var newLevel = levelGenerator.Generation(ref buffer, curTask.Value);
			newLevel.nameLevel = curTask.Value.GetName();
			AddLevel(ref newLevel);

			#region Подузлы

			// When the competition has subnodes, every task key is looked up in the subnode set.
			if (subnodeCount != 0)
			{
				foreach (var curTaskInnerTask in subnodeSet[curTask.Key].GetTaskList())
				{
					currentLevelIndex++;
					// Subnode levels reuse the generator chosen for their parent task.
					var newSubnodeLevel = levelGenerator.Generation(ref buffer, curTaskInnerTask);
					newSubnodeLevel.nameLevel = curTaskInnerTask.GetName();
					// Unlike top levels, subnode levels also name their view.
					newSubnodeLevel.viewLevel.nameLevel = curTaskInnerTask.GetName();
					AddLevel(ref newSubnodeLevel);
					UIGlobal.SetTextLoadWindow("Загрузка уровней - " + currentLevelIndex + "/" + countLevels, false, (currentLevelIndex / (float)countLevels));
				}
			}

			#endregion

			UIGlobal.SetTextLoadWindow("Загрузка уровней - " + currentLevelIndex + "/" + countLevels, false, (currentLevelIndex / (float)countLevels));
			yield return new WaitForEndOfFrame();
		}

		#region CheckChampionship

		if (UserData.GetInstance().IsChampionship)
		{
			foreach (var curLevel in levels)
			{
				var level = curLevel.Value;
				// Probe data is fetched again for each level.
				var localProbeLevel = LocalDataProbeController.GetNewData();

				// Изменения начальных свойств игроков
				if (localProbeLevel[level.id].propertyСharacter != null)
				{
					foreach (var curCharacter in localProbeLevel[level.id].propertyСharacter)
					{
						var character = level.arrayObject[curCharacter.Key];
						character.StartProperties = curCharacter.Value.property;
						// An x of int.MinValue marks a position left unchanged.
						if (curCharacter.Value.StartPosition.x != int.MinValue)
						{
							character.StartPosition = curCharacter.Value.StartPosition;
						}
						// Сборс памяти для игрока
						if (character is TPlayer)
						{
							(character as TPlayer).InitialMemory();
							// A player's memory is rebuilt, then its view is refreshed from the
							// view's begin state if the level shows that player.
							if (level.viewLevel.playersState.ContainsKey(curCharacter.Key))
							{
								var viewPlayer = level.viewLevel.playersState[curCharacter.Key];
								viewPlayer.RefreshMemoryState((character as TPlayer).Memory,
									viewPlayer.beginStateMemory);
							}
						}
					}
					// Previous and victory states are applied only when the probe data changes
					// characters.
					level.InitialStates(localProbeLevel[level.id].prevStateLevel, localProbeLevel[level.id].victoryStateLevel);
				}
			}
		}

		#endregion
		yield return null;
	}

}
