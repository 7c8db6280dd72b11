using System;
using System.Collections.Generic;

using UnityEngine;
using GalbeVia;

public class GSwitch : GOAdapter
{
	public GSwitch ()
	{

	}

	public override void ActivationСertainRelatedObjects ()
	{
		// The name list is split on commas with no trimming, so "a, b" looks up " b". Every name
		// must be a key of arrayAdapters, or the indexer throws.
		var aoName = modelGO.Properties["AssociatedObjectName"].Split(',');
		var bh = modelGO.Properties["Behaviour"];
		if (bh == "normal") {
			foreach (var item in aoName)
				arrayAdapters [item].ActiveTargetMark (Color.green, TargetMarkController.TypeMark.cone, 1);
		}
		// Any Behaviour other than "normal" or "random" marks nothing.
		if (bh == "random") {
			foreach (var item in aoName) 
				arrayAdapters [item].ActiveTargetMark (Color.red,TargetMarkController.TypeMark.cone, 1);
		}
	}

	public override void DeActivationСertainRelatedObjects(){
		// Clears the marks on the same objects that activation marked.
		var aoName = modelGO.Properties ["AssociatedObjectName"].Split (',');
		foreach (var item in aoName) 
			arrayAdapters [item].ResetTargetMark();
	}

	public static GSwitch GetInstance(ref TGameObject modelGo, 
			ref Dictionary<string, TGameObject> arrayObjects)
	{
		GSwitch slf = null;		//ссылка на создаваемый объект

		//вычислим положения объекта и порведем к внутреннему формату
		var position = new Vector3 (modelGo.StartPosition.y, 
					modelGo.StartPosition.z - 0.498f,//ближе к полу	
					modelGo.StartPosition.x);
		//вычислим ориентацию объекта
		var rotation = Quaternion.Euler (0, 0, 0);
		// The "Switch" prefab must exist in Resources; otherwise the cast gives null and setting
		// the name throws.
		var go = Instantiate (Resources.Load ("Switch"), position, rotation) as GameObject;
		go.name = "Switch " + modelGo.Name;
		//создаем экземпляр данного класса и добавляем его в префабе 
		slf = go.AddComponent<GSwitch> ();

		//запоминаем связанный парамерт связки графического объекта и модели
		slf.idGameObject = modelGo.IndexObject;


//=========================
//устанавливаем цвет кнопки
		//берем первый ассоциированный объект
		string id = modelGo.Properties["AssociatedObjectName"].Split(',')[0];
		//а также ... какое действие ему надо выполнить
		var action= "";
		// Stays actNone when Action is present but is not one of the three known strings.
		Actions ac = Actions.actNone;
		if (modelGo.Properties.TryGetValue ("Action", out action))	//по действию	может бать не только  выкл/вкл, но выбор, селект и тп
		{
			switch (action) {
			case "TurnOn": 
				ac = Actions.actTurnOn;
				break;
			case "Select": 
				ac = Actions.actSelect;
				break;
			case "Use": 
				ac = Actions.actUse;
				break;
			}
			slf.SetMaterial(arrayObjects[id].Type, ac);
		} else if (modelGo.Properties.TryGetValue ("ActionCommand", out action))	//по команде
		{
			// Only the Action key maps to an action; with ActionCommand the value is ignored and
			// the texture is chosen by type with actNone.
			slf.SetMaterial(arrayObjects[id].Type, ac);
		}



		//и запоминаем модельный объект
		slf.modelGO = modelGo;
		return slf;
	}

	public void SetColor(Color _Color)
	{
	}


	/// <summary>
	/// Initials the resorces. здесь связываются графические и модельные объекты, а также привязывается вектор до графического объекта!
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="arrayAdapters">Array adapters.</param>
	/// <param name="arrayObjects">Array objects.</param>
	public override void InitialResorces (string name, 
			Dictionary<string, GOAdapter> arrayAdapters, 
			Dictionary<string, TGameObject> arrayObjects)
	{
		//модель выключателя
		var TGo_Switch = arrayObjects [name];
		var go_Switch = arrayAdapters [name];

		//модель ассоц. объекта
		var TGo_Action = arrayObjects 
			[TGo_Switch.Properties ["AssociatedObjectName"].Split (',') [0]];
		// Only the first associated object sets the directions; the switch and that object are
		// pointed at each other.
		var go_Action = arrayAdapters
			[TGo_Switch.Properties ["AssociatedObjectName"].Split (',') [0]];

		//привязываем вектор до графического объекта по связанному модельному объекту
		go_Switch.DirectionObject = new Vector3(TGo_Action.CurPosition.y, 
			TGo_Action.CurPosition.z, 
			TGo_Action.CurPosition.x);

		//привязываем вектор 
		if((TGo_Action as TTeleport) == null)
			go_Action.DirectionObject = new Vector3(TGo_Switch.CurPosition.y, 
												TGo_Switch.CurPosition.z, 
												TGo_Switch.CurPosition.x);


		//устанавливаем цвет кнопки
		if ((TGo_Action as TTurret) == null)
			SetColor (go_Action.BasicColor);		

		//после установки цвета, обхекты больще не нужны, т.к. графический объект привязывается только к координатам (см. выше)

	}



	/// <summary>
	/// Initial the specified model.
	/// </summary>
	/// <param name="model">Model.</param>
	public void Initial (ref GameObject model)
	{
	}



	//устанвливает материал кнопки
	//может работате через прямой доступ к ресурсам, если создавать строку по типу TGameObject и Actions
	// темы для ростера лежат в /Assets/Resources/StaticObjectMatmn
	// где m - тип объекта связанного с переключателем
	//     n - действие, которое должен выполнить связанный объект
	// для турели используется тема StaticObjectMat92
	public void SetMaterial(TypeGameObject tg, Actions act)
	{
		// Turrets always use one fixed texture whatever the action; every other type loads
		// "StaticObjectMat" followed by the integer type and then the integer action, so type 3
		// with action 1 loads "StaticObjectMat31". If no such resource exists, the cast yields
		// null and the material loses its texture. The change reaches only this switch's own
		// material instance.
		if (tg == TypeGameObject.tgoTurret)
			GetComponent<MeshRenderer> ().material.mainTexture =  (Resources.Load("StaticObjectMat92") as Texture2D);
		else
			GetComponent<MeshRenderer> ().material.mainTexture =  (Resources.Load("StaticObjectMat" + (int)tg + (int)act) as Texture2D);
	}

	/// <summary>
	/// Sets the active.
	/// </summary>
	public void SetActive ()
	{

	}
		


	/// <summary>
	/// resetlevel the specified pos and dir.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="dir">Dir.</param>
	public override void GResetLevel (Position pos, Directions dir = Directions.dirNull)
	{
	}
}
