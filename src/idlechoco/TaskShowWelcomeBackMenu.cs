/*
 * A startup task that settles money earned while the player was away and, when it is worth
 * showing, displays a welcome-back popup. It skips everything for a new document or when a
 * tutorial should start or is running, and otherwise simulates market production from the stored
 * market timestamp up to server time, or over a forced number of hours taken from the kernel
 * settings. Short absences or zero earnings are credited at once; otherwise a coroutine waits for
 * menu transitions, shows the popup and completes only once the popup closes. Every path fades the
 * splash screen and calls Complete exactly once.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI;
using zaltanix.coreserver.controllers;
using zaltanix.corebase.user;
using zaltanix.kernel;
using zaltanix.taskmanager;
using UnityEngine;
using DG.Tweening;
using zaltanix.game.ui;
using UnityEngine.SceneManagement;
using Zaltanix.IdleMarket;

namespace zaltanix.idlechoco
{
    public class TaskShowWelcomeBackMenu : Task
    {
        /// <summary>
        /// Two minutes, 120 seconds, is the shortest absence that earns the popup.
        /// </summary>
        private const int MIN_TIME = 2 * 60;                    // Unidad de tiempo en segundos

        [Zenject.Inject]
        private GameplaySystem _gameplaySystem;

        [Zenject.Inject]
        private UISystem _uiSystem;

        [Zenject.Inject]
        protected Zaltanix.IdleMarket.Tutorial.TutorialSystem TutorialSystem {get; private set; }

        [Zenject.Inject]
        private ServerTimeController  _serverTimeController;

        [Zenject.Inject(Id = "localplayer")]
        private UserModel _userModel;

        [Zenject.Inject]
        private KernelSettings _kernelSettings;

        [Zenject.Inject]
        private MarketSystem _marketSystem;

        override protected  void DoStart()
        {   
            // Only Show if non tutorial is available
            var isStartTutorial = TutorialSystem.ShouldStartAnyTutorial();
            var isTutorialRunning = TutorialSystem.IsAnyTutorialRunning;
            var showMenu = !isStartTutorial && !isTutorialRunning;
    
            // Evaluamos tiempo transcurrido
            var marketModel = _gameplaySystem.GetMarketModel();
            var marketTimestamp = marketModel.timestamp;

            if (marketTimestamp < 0 || !showMenu)
            {
                // No hacemos nada si el documento es nuevo
                // No hacemos nada si es un tutorial ó se esta ejecutando
                DisableSplashScreen();
                Complete();
                return;
            }

            // A timestamp of exactly zero skips the simulation but continues with whatever
            // moneyPending was already stored.
            if (marketModel.timestamp > 0)
            {
                var currentMarketTimestamp = _gameplaySystem.GetMarketModel().timestamp;
                var toMarketTimestamp = _serverTimeController.GetServerTimestamp();
                // The forced value is in hours: 3 gives 3 × 60 × 60 = 10800 seconds, simulated
                // from 0 to 10800, and the stored timestamp is rewound by the same 10800 seconds
                // so the elapsed time computed below matches.
                if (_kernelSettings.forceTimeElapsed > 0) 
                {
                    currentMarketTimestamp = 0;
                    toMarketTimestamp = _kernelSettings.forceTimeElapsed * 60 * 60;

                    marketModel.timestamp = _serverTimeController.GetServerTimestamp() - toMarketTimestamp;
                    marketTimestamp = marketModel.timestamp;
                }

                // Calculo del dinero acumulado
                marketModel.moneyPending = _marketSystem.SimulateMarketProduction(currentMarketTimestamp, toMarketTimestamp);
            }

            var currentTimestamp = _serverTimeController.GetServerTimestamp();
            var moneyPending = _gameplaySystem.GetMarketModel().moneyPending;
            var oldMoney = _gameplaySystem.GetMarketModel().money;

            // Deshabilitar temporal del SplashScreen
            DisableSplashScreen();

            // Tiempo en segundos
            var timeLapsed = (currentTimestamp - marketTimestamp);
            
            // Si el dinero acumulado es 0, ó el jugador estuvo fuera (activo por primera vez) menos de ${MIN_TIME} segundos o
            // estamos en medio de un tutorial, no deberiamos mostrar popup de dinero ganado offline
            if (timeLapsed < MIN_TIME || moneyPending == 0  || _userModel.isTutorialRunning)
            {
                // Short or empty absences are credited silently and pending money reset, so
                // nothing is counted twice.
                _gameplaySystem.GetMarketModel().money += moneyPending;
                _gameplaySystem.GetMarketModel().moneyPending = 0;

                Complete();
                
            }
            else 
            {
                // Complete is left to the coroutine, so the task stays running until the popup
                // path finishes.
                StartCoroutine(WaitAndShowWelcomeBackPopup(oldMoney, timeLapsed, moneyPending));
            }
        }

        private void DisableSplashScreen()
        {
            var splashscreen = GameObject.FindObjectOfType<SplashScreen>();

            if (splashscreen != null)
            {
                // Fades the splash canvas to zero over one second, then unloads the scene at build
                // index 0; with no splash screen found nothing happens.
                splashscreen.canvasGroup.DOFade(0, 1).OnComplete(
                    delegate 
                    {
                        SceneManager.UnloadSceneAsync(0);
                    }
                );
            }
        }

        private IEnumerator WaitAndShowWelcomeBackPopup(double oldMoney, int timeLapsed, double moneyEarned)
        {
            // Waits one frame, then re-checks the tutorial flag, which may have changed since
            // DoStart.
            yield return null;

            if (_userModel.isTutorialRunning)
            {
                _gameplaySystem.GetMarketModel().money += moneyEarned;
                _gameplaySystem.GetMarketModel().moneyPending = 0;
                Complete();
                yield break;
            }

            // Showing the popup waits until no menu transition is in progress.
            while(_uiSystem.IsMenuTransitioning)
            {
                yield return null;
            }

            // Unlike the other paths, this one does not add the earnings to money itself; it hands
            // the old money, elapsed seconds and earnings to the menu.
            _uiSystem.ShowWelcomeBackMenu(oldMoney, timeLapsed, moneyEarned, null, null);
            // Siempre esperamos mientras esté visible el popup:
            while (_uiSystem.welcomeBackMenu.IsVisible) 
            {
                yield return null;
            }

            Complete();
        }

    }
}
