/*
 * Contract for the main UI panel. It exposes the top panel, the sales, friends and purchase-tip
 * objects, the bottom-group objects and the stop button, and gives world or pixel positions by
 * sid. FillPositions returns an IEnumerator, so it can run as a Unity coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public interface UserInterfacePanel
{
	GameObject            GetTopPanelGameObject();
	SalesPresenter        GetSalesPresenter();
	FriendsPresenterNew        GetFriendsPresenter();
	PurchaseTip           GetPurchaseTip();
	Vector3               GetPosition( int sid );
	Vector3               GetPixelPosition( int sid );
	GameObject[]          GetBottomGroupObjectsList();
	GameObject            GetStopButton();
	void                  RemoveStockBuildingsCounter();
    void                  CheckCollectionsCounter(int count);
	void                  HomeButtonLightning( bool isLightning );
	void                  Show( bool isVisible );
	IEnumerator           FillPositions();
	void                  Refresh();
	void                  SetActiveStopButton( bool isActive );
	void                  SetWorkersCount( string text );
}
