/*
 * Forms the base for sphere units, which hand clicks to one of two state objects chosen once in
 * Start by whether the current world is a friend's. In a friend world Clicked goes straight to
 * GuestClicked with the data treasure. Otherwise the base click runs, and CameraMoveFinished
 * passes it to the current state and then clears the search arguments that OnHelp filled.
 */
using Personages;
using UnityEngine;
using System.Collections;
using GameDataModel;
using System.Linq;

public abstract class Sphere : Unit {
	
	protected SphereData _sphereData;
	
	protected SphereFriendWorldState _friendWorldState;
	
	protected SphereOurWorldState _ourWorldState;
	
	protected SphereState _currentState;

	protected Hashtable _searchArgs;
	
	public Hashtable SearchArgs {
		get {
			return _searchArgs;
		}
	}

	protected void Start()
	{
	    _sphereData = GameData.GetModel<SphereDataModel>().GetSphere(sid);

		InitStates();
		
		ChooseState();
	}
	
	protected virtual void InitStates()
	{
		_friendWorldState = new SphereFriendWorldState(this, _sphereData.Treasure, gameObject);
		_ourWorldState = new SphereOurWorldState(this);
	}
	
	protected void ChooseState()
	{
		if (WorldManager.instance.IsFriendWorld)
			_currentState = _friendWorldState;
		else
			_currentState = _ourWorldState;
	}

	public override bool OnHelp (object param)
	{
		var res = base.OnHelp(param);
		var helpParam = (OnHelpParameter)param;
		var helpData = helpParam.jsonData;
		_searchArgs = new Hashtable();
		// Reads the first help target as a material sid and finds an animal whose first output is
		// that sid. FirstOrDefault gives key 0 when nothing matches, and then the material sid
		// itself is highlighted.
		var searchedMaterial = int.Parse(helpData["target"][0].ToString());
		var allAnimalsData = GameData.GetModel <GameDataModel.AnimalDataModel>()._animalData;
		var searchedItem = allAnimalsData.FirstOrDefault(a => a.Value.Outs.First().Key == searchedMaterial).Key;
		if (searchedItem == 0) searchedItem = searchedMaterial;
			
		_searchArgs.Add("highlisgtItemSid", searchedItem);
		Clicked ();
		return true;
	}

	public override void Clicked()
	{
		if (WorldManager.instance.IsFriendWorld)
			GuestClicked(_sphereData.Treasure);
		else			
			base.Clicked();
	}

	protected override void CameraMoveFinished()
	{
		CurrentStateClick ();

		if (_searchArgs != null) {
			_searchArgs.Clear ();
		}
	}
	private void CurrentStateClick()
	{
		_currentState.Click ();
	}
	protected override void OnDestroy()
	{
		if (replace == null)
			return;
		replace.FreeAfterDelete();
		replace.DeleteUnit();
	}
}
