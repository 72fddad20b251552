/*
 * Builds and queries the visible market. It swaps the area prefab by the number of shops built and
 * the checkout prefab by the number of checkouts, and additively loads the decoration scene for
 * the current evolution. Init must supply the MarketModel before any refresh. Most queries read
 * the MarketVisualModel or TicketVisualModel loaded by the last refresh, so RefreshVisuals must
 * run before them. Other systems use it for walk targets such as the exit, wait zones, checkout
 * points and VIP paths, and to show the general manager and its notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Zaltanix.UnitWalk;
using Sirenix.OdinInspector;
using Zaltanix.IdleMarket.Model;
using DG.Tweening;
using Zenject;
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.Ticket;
using UnityEngine.SceneManagement;
using System;

namespace Zaltanix.IdleMarket.Market
{
	public class MarketView : MonoBehaviour
	{
		public Utils.MovableStatic CheckoutsContainer;

		[Inject] UISystem _uiSystem;
		[Inject] MarketGameStaticModel _marketGameStaticModel;

		private MarketModel _model;

		private Transform lastPrefabInstantiated;
		private Transform lastTicketInstantiated;

		private MarketVisualModel _currentViewModel;
		private TicketVisualModel _tiketVisualModel;
		private int _lastLevelLoaded = -1;
		private int _lastTicketLoaded = -1;

		[SerializeField] private Transform marketPosition;
		[SerializeField] private Transform parkingPosition;

		private CustomCarVisuals _customCarVisuals;

		//---- DECORATIONS ----
		private string _lastLoadedDecorations = "";

		/// <summary>
		/// Requires a MarketVisualModel loaded by RefreshVisuals.
		/// </summary>
		public GameObject GeneralManager => _currentViewModel.generalManager.gameObject;

		public CarSystem.Visuals CarVisuals
		{
			// Returns the default value until RefreshDecorations has found a CustomCarVisuals in
			// the loaded scene.
			get {
				if (_customCarVisuals != null) {
					return _customCarVisuals.CarVisuals;
				}
				
				return default;
			}
		}

		public void Init(MarketModel model)
		{
			_model = model;
		}

		public Transform GetExitTransform()
		{
			return _currentViewModel.exit;
		}

		public Vector3 GetRandomWaitingPosition()
		{
			// waitZone has a center and size, as a box collider does. The point is offset by up to
			// half the size on x and z, with y left unchanged; e.g. size.x 4 gives an x offset
			// between -2 and 2.
			Vector3 pos = _currentViewModel.waitZone.transform.position - _currentViewModel.waitZone.center;

			pos.x += UnityEngine.Random.Range(-_currentViewModel.waitZone.size.x / 2f, _currentViewModel.waitZone.size.x / 2f);
			pos.z += UnityEngine.Random.Range(-_currentViewModel.waitZone.size.z / 2f, _currentViewModel.waitZone.size.z / 2f);

			return pos;
		}

		public Vector3 GetRandomCheckoutWaitingPosition()
		{
			Vector3 pos = _tiketVisualModel.checkoutWaitZone.transform.position - _tiketVisualModel.checkoutWaitZone.center;

			pos.x += UnityEngine.Random.Range(-_tiketVisualModel.checkoutWaitZone.size.x / 2f, _tiketVisualModel.checkoutWaitZone.size.x / 2f);
			pos.z += UnityEngine.Random.Range(-_tiketVisualModel.checkoutWaitZone.size.z / 2f, _tiketVisualModel.checkoutWaitZone.size.z / 2f);

			return pos;
		}

		/// <summary>
		/// Maps a zone name to a transform: PARKING, or CHECKOUT1 to CHECKOUT8 for checkout points
		/// 0 to 7. Unknown names, or a checkout point that comes back null, fall back to
		/// marketPosition.
		/// </summary>
		public Transform GetTransformFor(string zone)
		{
			Transform trans = null;
			switch(zone)
			{
				case "PARKING":
				{
					trans = parkingPosition;
					break;
				}
				case "CHECKOUT1":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(0);
					break;
				}
				case "CHECKOUT2":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(1);
					break;
				}
				case "CHECKOUT3":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(2);
					break;
				}
				case "CHECKOUT4":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(3);
					break;
				}
				case "CHECKOUT5":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(4);
					break;
				}
				case "CHECKOUT6":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(5);
					break;
				}
				case "CHECKOUT7":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(6);
					break;
				}
				case "CHECKOUT8":
				{					
					trans = _tiketVisualModel.GetCheckoutPoint(7);
					break;
				}				
			}
			if (trans == null)
			{
				trans = marketPosition;
			}

			return trans;
		}

		public bool RefreshVisuals()
		{
			// The ticket refresh runs first and its result is kept, so the method returns true if
			// either the checkout or the area prefab was replaced.
			bool updatedVisual = RefreshTicketVisual();

			// Zero shops still loads the level 1 area; e.g. 3 shops loads area_lvl_3.
			int lvl =  _model.shopsBuilded> 0 ?  _model.shopsBuilded : 1;

			if (_lastLevelLoaded == -1 || _lastLevelLoaded != lvl)
			{
				if (lastPrefabInstantiated != null)
				{                    
                    // Destroy only takes effect at the end of the frame, so the old prefab is
                    // deactivated first to hide it at once.
                    lastPrefabInstantiated.gameObject.SetActive(false);
                    Destroy(lastPrefabInstantiated.gameObject);
				}
				lastPrefabInstantiated = Instantiate(Resources.Load<Transform>("Restaurant/area/area_lvl_" + lvl));                
				lastPrefabInstantiated.transform.position = marketPosition.position;
				lastPrefabInstantiated.transform.rotation = marketPosition.rotation;

				_currentViewModel = lastPrefabInstantiated.GetComponent<MarketVisualModel>();

                _lastLevelLoaded = lvl;

                // A prefab without MarketVisualModel is logged and leaves _currentViewModel null;
                // the notification methods return early in that case.
                if (_currentViewModel == null)
                {
                    Debug.LogError("Invalid MarketVisualModel in market level " + _model.shopsBuilded);
                }
				else
				{
					_currentViewModel.Init();
				}
				updatedVisual = true;
			}
			return updatedVisual;
		}
		
		public bool RefreshTicketVisual()
		{
			// Up to 4 checkouts use ticket_lvl_1 and 5 or more use ticket_lvl_2. The prefab is
			// only reloaded when that level changes, and _lastTicketLoaded starting at -1 forces
			// the first load.
			int lvlTicket = _model.GetTotalCheckoutBuilds()<=4?1:2;
			if (lvlTicket != _lastTicketLoaded)
			{
				if (lastTicketInstantiated != null)
				{                    
                    lastTicketInstantiated.gameObject.SetActive(false);
                    Destroy(lastTicketInstantiated.gameObject);
				}
				lastTicketInstantiated = Instantiate(Resources.Load<Transform>("Restaurant/ticket/ticket_lvl_" + lvlTicket));                
				lastTicketInstantiated.transform.position = marketPosition.position;
				lastTicketInstantiated.transform.rotation = marketPosition.rotation;

				_tiketVisualModel = lastTicketInstantiated.GetComponent<TicketVisualModel>();

                _lastTicketLoaded = lvlTicket;

                if (_tiketVisualModel == null)
                {
                    Debug.LogError("Invalid TicketVisualModel in market level " + _model.shopsBuilded);
                }

				// Reports a change even when the new prefab lacked a TicketVisualModel.
				return true;
			}
			return false;
		}

		internal Transform[] GetVIPGemsPathPoints()
		{
			return _currentViewModel.pointsVIPGems;
		}

		internal Transform[] GetVIPMoneyPathPoints()
		{
			return _currentViewModel.pointsVIPShops;
		}


		//---------------------------------------------------------------------------
		// DECORATIONS
		//---------------------------------------------------------------------------
		public IEnumerator RefreshDecorations(Action onCompleted)
		{
			// The previous decoration scene is unloaded before the next one loads, so only one
			// decoration scene is present at a time.
			if (!string.IsNullOrEmpty(_lastLoadedDecorations))
			{
				yield return SceneManager.UnloadSceneAsync(_lastLoadedDecorations);
			}

			// The name is stored before loading, so the next call unloads this scene.
			_lastLoadedDecorations = _marketGameStaticModel.GetMarketEvolutionFor(_model.evolution).scene;

			yield return SceneManager.LoadSceneAsync(_lastLoadedDecorations, LoadSceneMode.Additive);

			RenderSettings.ambientLight = new Color(0.85f, 0.85f, 0.85f);

			_customCarVisuals = FindObjectOfType<CustomCarVisuals>();
			GameObject bound1 = GameObject.Find("cameraBound1");
			GameObject bound2 = GameObject.Find("cameraBound2");
			// Camera bounds come from objects with these names in the decoration scene. A missing
			// bound is reset to null, so bounds from an earlier scene are not kept.
			if (bound1 != null)
			{
				_uiSystem.WorldCameraMovement.priorityBound1 = bound1.transform;
			}
			else
			{
				_uiSystem.WorldCameraMovement.priorityBound1 = null;
			}
			
			if (bound2 != null)
			{
				_uiSystem.WorldCameraMovement.priorityBound2 = bound2.transform;
			}
			else
			{
				_uiSystem.WorldCameraMovement.priorityBound2 = null;
			}

			// Called only after the scene, car visuals and camera bounds are all set up.
			onCompleted?.Invoke();
		}
		//---------------------------------------------------------------------------
		// MANAGER
		//---------------------------------------------------------------------------
		public void ShowManagerInOffice()
		{
			_currentViewModel.generalManager.gameObject.SetActive(true);
		}

		public void HideManagerInOffice()
		{
			_currentViewModel.generalManager.gameObject.SetActive(false);
		}

		//---------------------------------------------------------------------------
		// NOTIFICATION
		//---------------------------------------------------------------------------
		public void ShowManagerNotification()
		{
			// view not loaded
			if (_currentViewModel == null)
			{
				// Before the first area load, requests are dropped silently.
				return;
			}

			// A loaded area without a notification object is logged and the request ignored.
			if (_currentViewModel.managerNotification == null)
			{
				Debug.LogError("Current market view does not have a Manager Notification assigned. Notification operation ignored.");
				return;
			}

			_currentViewModel.managerNotification.Show();
		}

		public void HideManagerNotification()
		{
			// view not loaded
			if (_currentViewModel == null)
			{
				return;
			}

			// Same handling as ShowManagerNotification: no area means a silent return, and a
			// missing notification object is logged.
			if (_currentViewModel.managerNotification == null)
			{
				Debug.LogError("Current market view does not have a Manager Notification assigned. Notification operation ignored.");
				return;
			}

			_currentViewModel.managerNotification.Hide();
		}
	}
}
