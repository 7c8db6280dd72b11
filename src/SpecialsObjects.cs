/*
 * Defines three level objects built on TGameObject: a switch that forwards an action or a turret
 * command to the objects named in its properties, a teleport that moves a player to one of several
 * named destinations, and a trap that damages the first player standing on its cube. Each keeps
 * the dictionary passed to Initial as StartProperties and works on a copy in Properties.
 * ResetObject replaces that copy with a fresh one, so edits made at run time are undone. Objects
 * find each other only by name through the shared ArrayObject dictionary, and find occupants
 * through the cube lists returned by TMap.GoPosition. The teleport and the trap report changes by
 * sending keyed dictionaries to the buffer.
 */
using UnityEngine;
using GalbeVia;
using FullSerializer;
using System;
using System.Collections.Generic;

/// <summary>
/// Switch object whose own Action does nothing; it affects other objects only when ApplySwitch is
/// called.
/// </summary>
public class TSWitch : TGameObject
{

	public TSWitch(Position CurPos, string IndPL)
	{
		StartPosition = CurPos;
		CurPosition = StartPosition;
		IndexObject = IndPL;
		Type = TypeGameObject.tgoSwitch;
	}

	public TSWitch()
	{ 
		Type = TypeGameObject.tgoSwitch;
	}

	/// <summary>
	/// Fills a missing Behaviour with "normal"; the default is written into the caller's dictionary
	/// itself, since StartProperties holds that same reference.
	/// </summary>
	public override void Initial(ref Dictionary<string, string> PropertiesString)
	{
		Type = TypeGameObject.tgoSwitch;
		CurPosition = StartPosition;
		StartProperties = PropertiesString;
		if (!StartProperties.ContainsKey("Behaviour"))
			StartProperties.Add("Behaviour", "normal");
		Properties = new Dictionary<string, string>(StartProperties);
	}

	public override void ResetObject(TLevel level)
	{
		ResetPositionMap(level.map);
		CurPosition = new Position(StartPosition);
		Properties = new Dictionary<string, string>(StartProperties);
	}

	public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject)
	{ 
	}

	/// <summary>
	/// Reads AssociatedObjectName as comma-separated names and looks each one up in ArrayObject
	/// exactly as written, without trimming, so an unknown name throws KeyNotFoundException. One
	/// name is handled directly and two or more follow Behaviour; for example "Door1" gives one
	/// target and "Door1,Door2" gives two.
	/// </summary>
	public void ApplySwitch(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
	{
			// Имя цели:
		string NTarget = Properties["AssociatedObjectName"];
		int CTargetname = NTarget.Split(',').Length;	// количество целей
		string behaviour = Properties["Behaviour"];
		if (CTargetname==1)
		{
			// Non-turret targets receive a generic Actions value mapped from the Action string.
			if (!(ArrayObject[NTarget] is TTurret))
			{
				string Act;
				Actions Action = Actions.actNone;
				// A missing or unknown Action leaves actNone.
				if (Properties.TryGetValue("Action", out Act))
				{
				    if (Act == "TurnOn")
				    {
				        Action = Actions.actTurnOn;
				    }
				    else
					if (Act == "Select")
				    {
				        Action = Actions.actSelect;
				    }
				    else
					if (Act == "Use")
				    {
				        Action = Actions.actUse;
				    }
				}
				ArrayObject[NTarget].Action(ref Map, ref ArrayObject, Action);
			}
			else
			{
				// For a single turret target, Action decides: TurnOn toggles active, Select does
				// nothing, Use sends the numeric ActionCommand, and an unknown Action does
				// nothing.
				string Act;
				if (Properties.TryGetValue("Action",out Act))
				{  // Испольщуем пармаетр пула Action если он есть
					if ((Act!=null)) switch (Act)
					{
						case "TurnOn":     // Действие на цели - активировать\деактивировать
							{
								if (ArrayObject[NTarget].active)
									ArrayObject[NTarget].DeActive();
								else
									ArrayObject[NTarget].SetActive();
								break;
							}
						case "Select":     // нет действия
							break;
						case "Use":        // Действие на цели - передать команду ActionCommand нужно для турелей
							{
								// строковые параметры в целые числа
							    string ActCmd = Properties["ActionCommand"];
							    // ActionCommand holds the integer value of a Commands member, so
							    // "3" is cast to (Commands)3; int.Parse throws on a non-numeric
							    // string.
							    Commands Command = (Commands)int.Parse(ActCmd);
							    (ArrayObject[NTarget] as TTurret).ActionCommand(ref Map, ref ArrayObject, Command);
								break;
							}
					} 

				}
				else
				{  // В случае отсутствия Action пытаемся передать ActionCommand на выполнение
				    // Without an Action key, a turret target always receives ActionCommand.
				    string ActCmd = Properties["ActionCommand"];
				    Commands Command = (Commands)int.Parse(ActCmd);
				    (ArrayObject[NTarget] as TTurret).ActionCommand(ref Map, ref ArrayObject, Command);
				}
			}
		}
		else
		{
			// With several targets, turrets always receive ActionCommand whatever Action says; any
			// Behaviour other than normal or random does nothing.
			string[] CntTarget = NTarget.Split(',');
			// В случае приоритетности проходим последовательно по списку
			if (behaviour != null) switch (behaviour)
				{
				// normal applies to every name in list order, so earlier targets act first.
				case "normal":
					foreach (string TR in CntTarget)
					{
						if (!(ArrayObject[TR] is TTurret))
						{
							string Act;
							Actions Action = Actions.actNone;

							if (Properties.TryGetValue("Action", out Act))
							{
								if (Act == "TurnOn")
								{
									Action = Actions.actTurnOn;
								}
								else
								if (Act == "Select")
								{
									Action = Actions.actSelect;
								}
								else
								if (Act == "Use")
								{
									Action = Actions.actUse;
								}
							}
							ArrayObject[TR].Action(ref Map, ref ArrayObject, Action);
						}
						else
						{
							string ActCmd = Properties["ActionCommand"];
							Commands Command = (Commands)int.Parse(ActCmd);
							(ArrayObject[TR] as TTurret).ActionCommand(ref Map, ref ArrayObject, Command);
						}
					}
					break;
				case "random":
					int I = UnityEngine.Random.Range(0, CntTarget.Length);
					string R = CntTarget[I];
					if (!(ArrayObject[R] is TTurret))
					{
						string Act;
						Actions Action = Actions.actNone;
						if (Properties.TryGetValue("Action", out Act))
						{
							if (Act == "TurnOn")
							{
								Action = Actions.actTurnOn;
							}
							else
							if (Act == "Select")
							{
								Action = Actions.actSelect;
							}
							else
							if (Act == "Use")
							{
								Action = Actions.actUse;
							}
						}
						ArrayObject[R].Action(ref Map, ref ArrayObject, Action);
					}
					else
					{
						string ActCmd = Properties["ActionCommand"];
						Commands Command = (Commands)int.Parse(ActCmd);
						(ArrayObject[R] as TTurret).ActionCommand(ref Map, ref ArrayObject, Command);
					}
					break;
				} 
		}
	}
}


/// <summary>
/// Teleport whose Direction property indexes the comma-separated MasNameTeleport list of
/// destination object names, or is "random".
/// </summary>
public class TTeleport : TGameObject
{
	public TTeleport()
	{ Type = TypeGameObject.tgoTeleport; }
	public TTeleport(Position CurPos, string IndPL)
	{
		StartPosition = CurPos;
		CurPosition = new Position(StartPosition);
		IndexObject = IndPL;
		Type = TypeGameObject.tgoTeleport;
	}

	public override void Initial(ref Dictionary<string, string> PropertiesString)
	{
		Type = TypeGameObject.tgoTeleport;
		CurPosition = new Position(StartPosition);
		StartProperties = PropertiesString;
		Properties = new Dictionary<string, string>(StartProperties);
	}

	/// <summary>
	/// Returns the destination name: MasNameTeleport "T1,T2,T3" with Direction "1" gives "T2",
	/// while "random" picks each of the three with equal chance. A numeric Direction outside the
	/// list throws IndexOutOfRangeException.
	/// </summary>
	public string GetIndexTeleport()
	{
		int direction;
		if (Properties["Direction"] != "random")
		{
			direction = int.Parse(Properties["Direction"]);
		}
		else
		{
			int length = Properties["MasNameTeleport"].Split(',').Length;
			direction = UnityEngine.Random.Range(0, length);
		}
		string result = (Properties["MasNameTeleport"].Split(',')[direction]);
		return result;
	}
	public override void ResetObject(TLevel level)
	{
		ResetPositionMap(level.map);
		CurPosition = new Position(StartPosition);
		Properties = new Dictionary<string, string>(StartProperties);

		// Wraps a Direction equal to the destination count back to 0; smaller values are kept.
		if (Properties["Direction"] != "random")
		{
			int direction = int.Parse(Properties["Direction"]);
			if (direction == Properties["MasNameTeleport"].Split(',').Length)
				direction = 0;
			Properties["Direction"] = direction.ToString();

		}
	}

	/// <summary>
	/// Sends id, key and, for a direction change, the new destination's position as Position, under
	/// on_Teleport_Event.
	/// </summary>
	private void Notify(TeleportKeyEvents key, params object[] value)
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();
		ret.Add("id", IndexObject);
		switch (key)
		{
			case TeleportKeyEvents.on_SetDirectionTeleport:
				{
					ret.Add("Position", value[0]);
					break;
				}
		}
		ret.Add("key", key);
		buffer.Notify(keyEvents.on_Teleport_Event, ret);
	}

	public bool  IsActiveTeleport()
    {
		// A teleport without an Active property counts as active; with one, only "1" counts.
		if (!Properties.ContainsKey("Active"))
			return true;
		return (Properties["Active"] == "1" ? true : false);
    }


	public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject)
	{
		if (ActionObject == Actions.actSelect)
		{
			// Stepping the direction assumes a numeric value; a "random" teleport has no direction
			// to step or show.
			if (Properties["Direction"] != "random")
			{
				// Select steps to the next destination with wrap-around: with three names,
				// Direction 2 becomes 3, which equals the count and is set to 0. Listeners then
				// get that destination's position.
				int drct = int.Parse(Properties["Direction"]);
				drct += 1;
				if (drct == Properties["MasNameTeleport"].Split(',').Length)
					drct = 0;
				Properties["Direction"] = drct.ToString();


				string Indx = GetIndexTeleport();
				Position CurPos = ArrayObject[Indx].CurPosition;
				Notify(TeleportKeyEvents.on_SetDirectionTeleport, CurPos);
			}
		}
		if (ActionObject == Actions.actUse)
		{
			// Use moves a player from this teleport's cube to the cube of the current destination
			// object.
			string Indx = GetIndexTeleport();
			Position CurPos = ArrayObject[Indx].CurPosition;
			TCube locCube = null;
			TCube telCube = null;
			Map.GoPosition(CurPosition, Commands.cmdNone, out locCube);
			Map.GoPosition(CurPos, Commands.cmdNone, out telCube);

			// Only the first TPlayer found in the cube is considered, and the loop breaks right
			// after Remove, so the list is not enumerated again once it has been modified.
			foreach (string PL in locCube.MasNamebject)
			{
				if (ArrayObject[PL] is TPlayer)
				{

					TPlayer localObject = ArrayObject[PL] as TPlayer;
					// The move happens only if CheckOutObjectCube accepts the destination cube;
					// otherwise the player stays where it is and the loop still ends.
					if (localObject.CheckOutObjectCube(ref telCube, ref ArrayObject))
					{
						locCube.MasNamebject.Remove(PL);
						telCube.MasNamebject.Add(PL);
						localObject.TeleportPlayer(CurPos);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Brings Direction back to 0 when it equals the count, then resolves the destination name,
	/// which throws if that name is not in ArrayObject.
	/// </summary>
	public void RefreshDirectionTeleport(ref Dictionary<string, TGameObject> ArrayObject)
	{
		int direction;
		if (Properties["Direction"] != "random")
		{
			direction = int.Parse(Properties["Direction"]);
			if (direction == Properties["MasNameTeleport"].Split(',').Length)
				direction = 0;
			Properties["Direction"] = direction.ToString();
		}
		string Indx = GetIndexTeleport();
		Position CurPos = new Position(ArrayObject[Indx].CurPosition.x, ArrayObject[Indx].CurPosition.y,
			ArrayObject[Indx].CurPosition.z);
	}

}

/// <summary>
/// Trap that hits the first player on its cube and can be hidden or detected through IVisibility.
/// </summary>
public class TTrap : TGameObject, IVisibility
{
	private bool isDetect;
	/// <summary>
	/// Regions from which the trap's start position is drawn on each reset; FullSerializer
	/// serializes this field even though it is private.
	/// </summary>
	[fsProperty] private List<Rect3D> rectStartPosition; // контейнер, в котором храниться координаты ловушки

	public bool visibleDefault;
	/// <summary>
	/// Makes the trap visible and tells listeners.
	/// </summary>
	void IVisibility.Detect()  // enable visibility
	{
		isDetect = true;
		Notify(TrapKeyEvents.on_SetVisible, isDetect);
	}

	void IVisibility.ResetVisible()
	{
		// Returns visibility to the StartVisible default, so a detected trap is hidden again on
		// reset when it started hidden.
		isDetect = visibleDefault;
		Notify(TrapKeyEvents.on_SetVisible, isDetect);
	}

	bool IVisibility.IsDetect()
	{
		return isDetect;
	}

	void IVisibility.InitialVisibility()
	{
		// Only 1 means visible; any other number hides the trap, and a non-numeric value throws.
		bool b = int.Parse(StartProperties["StartVisible"]) == 1;
		visibleDefault = b;
		isDetect = visibleDefault;
	}

	public TTrap()
	{
	}
	public override void Initial(ref Dictionary<string, string> PropertiesString)
	{
		// Without serialized regions, a single region is built that covers just StartPosition,
		// with size 1 on each axis.
		if (rectStartPosition == null)
		{
			rectStartPosition = new List<Rect3D>();
			rectStartPosition.Add(new Rect3D(StartPosition.x, 1, StartPosition.y, 1, StartPosition.z, 1));
		}

		Type = TypeGameObject.tgoTrap;
		CurPosition = StartPosition;

		StartProperties = PropertiesString;
		// Defaults are TargetProperty hp, Damage 10, Discharge 1 and StartVisible 1, all written
		// into the caller's dictionary. InitialVisibility needs StartVisible to be present, so it
		// runs only after that default is added.
		if (!StartProperties.ContainsKey("TargetProperty"))
			StartProperties.Add("TargetProperty", "hp");
		if (!StartProperties.ContainsKey("Damage"))
			StartProperties.Add("Damage", "10");
		if (!StartProperties.ContainsKey("Damage"))
			StartProperties.Add("Damage", "10");
		if (!StartProperties.ContainsKey("Discharge"))
			StartProperties.Add("Discharge", "1");

		// Установка видимости
		if (!StartProperties.ContainsKey("StartVisible"))
			StartProperties.Add("StartVisible", "1");
		((IVisibility)this).InitialVisibility();

		Properties = new Dictionary<string, string>(StartProperties);

		active = true;
	}

	public override void ResetObject(TLevel level)
	{
		// выбираем позицию для ловушки
		Rect3D rectPosition = rectStartPosition[UnityEngine.Random.Range(0, rectStartPosition.Count)];
		int x = UnityEngine.Random.Range(rectPosition.x, rectPosition.x + rectPosition.xh);
		int y = UnityEngine.Random.Range(rectPosition.y, rectPosition.y + rectPosition.yh);
		int z = UnityEngine.Random.Range(rectPosition.z, rectPosition.z + rectPosition.zh);
		StartPosition = new Position(x, y, z);
		ResetPositionMap(level.map);

		CurPosition = new Position(StartPosition);
		// Listeners receive the new position before the properties and the visibility are
		// restored.
		Notify(TrapKeyEvents.on_SetPosition, CurPosition);
		Properties = new Dictionary<string, string>(StartProperties);
		active = true;

		((IVisibility)this).ResetVisible();

	}

	public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject)
	{
	}

	private void Notify(TrapKeyEvents key, object value = null)
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();
		ret.Add("id", IndexObject);
		switch (key)
		{
			case TrapKeyEvents.on_SetPosition:
				{
					ret.Add("position", value);
					break;
				}
			case TrapKeyEvents.on_SetVisible:
				{
					ret.Add("visible", value);
					break;
				}
		}
		ret.Add("key", key);
		buffer.Notify(keyEvents.on_Trap_Event, ret);
	}

	public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, ref IBuffer buffer, int currentQuant)
	{

		// Damage settings come from StartProperties, so edits to Properties at run time do not
		// change them.
		string ntx = StartProperties["TargetProperty"];
		int damage = int.Parse(StartProperties["Damage"]);

		// проверяем, на какуюсь цель взрывается ловушка (если таковая имеется, удачно для нас и наоборот)
		TCube exitCube;
		// The cube's occupant list is checked only if GoPosition reports success.
		if (Map.GoPosition(CurPosition, Commands.cmdNone, out exitCube))
		{
			for (int i = 0; i < exitCube.MasNamebject.Count; i++)
			{
				if (ArrayObject[exitCube.MasNamebject[i]] is TPlayer)
				{
					TPlayer pl = ArrayObject[exitCube.MasNamebject[i]] as TPlayer;
					// hp and charge call the matching damage method and send on_Explode; any other
					// TargetProperty causes no damage and no event, but the trap still
					// deactivates.
					switch (ntx)
					{
						case "hp":
							pl.DamageHP(damage);
							Notify(TrapKeyEvents.on_Explode);
							break;
						case "charge":
							pl.DamageCharge(damage);
							Notify(TrapKeyEvents.on_Explode);
							break;
					}
					// The trap goes inactive after the first player and stops looking at further
					// occupants; Do returns false in every case.
					active = false;
					break;
				}
			}
		}
		return false;
	}
}
