/*
 * PlayMaker state actions that let a finite state machine drive the tutorial through a
 * TutorialSystem that Zenject injects. Each action passes its inspector fields to one
 * TutorialSystem call. Actions with an instant effect call Finish right after that call. Actions
 * that animate, such as dialogs, world pointers, cover fades and camera moves, pass Finish as the
 * callback, so the FSM moves on only when the effect ends. Injection has to happen before any
 * OnEnter that uses TutorialSystem.
 */
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Selection;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Tutorial
{
	[ActionCategory("Zaltanix/Tutorial")]
	public abstract class TutorialAction : FsmStateAction
	{
		/// <summary>
		/// Only InjectDependencies sets this, so it stays null until injection runs, and an OnEnter
		/// that uses it before then would throw.
		/// </summary>
		protected TutorialSystem TutorialSystem { get; private set; }
		
		[Inject]
		public void InjectDependencies(TutorialSystem tutorialSystem)
		{
			TutorialSystem = tutorialSystem;
		}
	}

	[HutongGames.PlayMaker.Tooltip("Completes a step of the tutorial")]
	public class CompleteTutorialStep : TutorialAction
	{
		public ETutorial Tutorial;
		public FsmInt Step;
		
		public override void OnEnter()
		{
			// Step.Value is read when the state is entered, so a Step bound to an FSM variable
			// supplies whatever number it holds at that moment.
			TutorialSystem.CompleteStep(Tutorial, Step.Value);
			Finish();
		}
	}

	[Title("Start Tutorial")]
	public class StartTutorial : TutorialAction
	{
		public ETutorial Tutorial;

		public override void OnEnter()
		{
			TutorialSystem.StartTutorial(Tutorial);
			Finish();
		}
	}
	
	[Title("Finish Tutorial")]
	public class FinishTutorial : TutorialAction
	{
		public ETutorial Tutorial;

		public override void OnEnter()
		{
			// Input is unlocked before the tutorial is finished, so a lock set earlier in the FSM
			// is released as the tutorial ends.
			TutorialSystem.UnlockInput();
			TutorialSystem.FinishTutorial(Tutorial);
			Finish();
		}
	}
	
	public class ShowDialog : TutorialAction
	{
		public FsmString MessageKey;
		public FsmString MessageSheet;
		public FsmBool HideOnExit;
		public TutorialDialog.Face Face;

		public override void OnEnter()
		{
			// Finish is not called here; TutorialSystem calls OnLineDispached back once the line
			// has been dispatched.
			TutorialSystem.ShowDialog(MessageKey.Value, MessageSheet.Value, Face, OnLineDispached);
		}
		
		private void OnLineDispached()
		{
			// When HideOnExit is set, the state also waits for the hide to complete, with Finish
			// passed as HideDialog's callback. Otherwise it finishes as soon as the line is done.
			if (HideOnExit.Value)
			{
				TutorialSystem.HideDialog(Finish);
				return;
			}
			
			Finish();
		}
	}
	
	public class HideDialog : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.HideDialog(Finish);
		}
	}
	
	public class ShowUiPointerOverElement : TutorialAction
	{
		public FsmString ElementName;
		public FsmVector2 Offset;

		public override void OnEnter()
		{
			// GameObject.Find returns only an active object with that name. When nothing is found,
			// an error is logged and the state still finishes, with no pointer shown.
			GameObject go = GameObject.Find(ElementName.Value);
			if (go != null)
			{
				TutorialSystem.ShowUiPointer(go, Offset.Value);
			}
			else
			{
				Debug.LogError("Unable to find object with name " + ElementName.Value);
			}
			Finish();
		}
	}
	
	public class HideUiPointer : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.HideUiPointer();
			Finish();
		}
	}	

	public class ShowWorldPointerOverElement : TutorialAction
	{
		public FsmGameObject SceneElement;
		public FsmVector3 Offset;

		public override void OnEnter()
		{
			// The pointer goes to the element's world position plus Offset. For example, (2,0,5) +
			// (0,1.5,0) gives (2,1.5,5).
			Vector3 targetPosition = SceneElement.Value.transform.position + Offset.Value;
			TutorialSystem.ShowWorldPointer(targetPosition, Finish);
		}		
	}	
	
	public class HideWorldPointer : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.HideWorldPointer(Finish);
		}
	}
	
	public class ShowBlackCover : TutorialAction
	{
		public FsmFloat Duration;
		
		public override void OnEnter()
		{
			TutorialSystem.ShowBlackCover(Duration.Value, Finish);
		}
	}
	
	public class HideBlackCover : TutorialAction
	{
		public FsmFloat Duration;
		
		public override void OnEnter()
		{
			TutorialSystem.HideBlackCover(Duration.Value, Finish);
		}
	}

	public class PauseSystems : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.PauseSystems();
			Finish();
		}
	}

	public class ResumeSystems : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.ResumeSystems();
			Finish();
		}
	}	

	public class PauseCarsSpawning : TutorialAction
	{
		public override void OnEnter()
		{
			Finish();	
		}
	}

	public class ResumeCarsSpawning : TutorialAction
	{
		public override void OnEnter()
		{
			Finish();	
		}
	}
	
	public class LockCamera : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.LockCamera();
			Finish();
		}
	}

	public class UnlockCamera : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.UnlockCamera();
			Finish();
		}
	}

	public class LockInput : TutorialAction
	{
		public override void OnEnter()
		{
			// Calls the same LockInput entry as LockInputToElement, but with a fixed name instead
			// of an FSM value.
			TutorialSystem.LockInput("perrito_bonito_123");
			Finish();
		}
	}

	public class LockInputToElement : TutorialAction
	{
		public FsmString ElementName;
		
		public override void OnEnter()
		{
			TutorialSystem.LockInput(ElementName.Value);
			Finish();
		}
	}

	public class LockInputToGenerator : TutorialAction
	{
		public SelectController.eType GeneratorType;
		
		public override void OnEnter()
		{
			TutorialSystem.LockInputToGeneratorType(GeneratorType);
			Finish();
		}
	}
	
	public class UnlockInput : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.UnlockInput();
			Finish();
		}
	}
	
	public class LockCameraOnElement : TutorialAction
	{
		public FsmGameObject SceneObject;
		
		public override void OnEnter()
		{
			TutorialSystem.LockCameraOnElement(SceneObject.Value);
			Finish();
		}
	}

	public class UnlockCameraFromSceneElement : TutorialAction
	{
		public override void OnEnter()
		{
			TutorialSystem.UnlockCameraFromSceneElement();
			Finish();
		}
	}
	
	public class MoveCamera : TutorialAction
	{
		public FsmVector3 FocusPoint;
		public FsmFloat Duration;

		public override void OnEnter()
		{
			TutorialSystem.MoveCamera(FocusPoint.Value, Duration.Value, Finish);
		}
	}	
	
	public class MoveCameraOverElement : TutorialAction
	{
		public FsmGameObject SceneObject;
		public FsmFloat Duration;

		public override void OnEnter()
		{
			// The focus point is the object's position read at entry, so the camera does not
			// follow the object if it moves during the move.
			TutorialSystem.MoveCamera(SceneObject.Value.transform.position, Duration.Value, Finish);
		}
	}
	
	public class SpawnCar : TutorialAction
	{
		[BehaviorDesigner.Runtime.Tasks.Tooltip("Car spawned in this action. Associate this with a variable in the FSM.")]
		public FsmGameObject SpawnedCar;
		
		public override void OnEnter()
		{
			// SpawnCar returns the controller at once. The car's visual object is stored in the
			// FSM variable so that later states can target it.
			CarController carController = TutorialSystem.SpawnCar();
			SpawnedCar.Value = carController.View.VisualObject;
			Finish();
		}		
	}
}
