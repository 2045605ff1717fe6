using UnityEngine;
using System;

public class FuelPopUp : CharacterPopUpMenu {
	
	public BoundingBoxButton okButton;
	public BoundingBoxButton refillIAPButton;
	public BoundingBoxButton refillDiamondButton;
	public BoundingBoxButton refillVideo;
	public BravoText refillDiamondPrice;
	public BravoText waitTimeText;
	
	public GameObject developNode;
	public BoundingBoxButton refillButton;		// Just for debug
	public BoundingBoxButton fillOneButton;		// Just for debug
	public BravoText timeText;					// Just for debug
	public BravoText timeOneText;				// Just for debug
	
	
	
	GasMeter gasMeter;
	TRN2PopUp.OnPopUpDismissed onOkClicked;
	
	
	public void Set( GasMeter _gasMeter, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed ) {
		gasMeter = _gasMeter;
		onOkClicked = _onPopUpDismissed;
		#if !NO_IAP	
		  if (Blackboard.Instance.gameParams.refillCostByIAP) {
			// By IAP
			Tutorial.Disable(refillIAPButton.transform);
			StoreManager.Initialize(
				() => {
					StoreManager.GetProductInfo("refill", (_id, _info) => {
						string text = LocalizationManager.getInstance().GetText ("MESSAGE_REFILL") + "\n(" + _info.price + ")";
						if ( refillIAPButton != null ) {
							refillDiamondButton.gameObject.SetActive(false);
							refillIAPButton.gameObject.SetActive(true);
							Tutorial.Enable(refillIAPButton.transform);
							refillIAPButton.GetComponentInChildren<BravoText>().SetText(text);
						}
					}, (_id, _msg) => {});
				},
				(_error) => {}
			);
		}
		else {
			// By Diamond
			refillDiamondButton.gameObject.SetActive(true);
			refillIAPButton.gameObject.SetActive(false);
			string refillPrice = Blackboard.Instance.gameParams.refillCostInDiamonds.ToString();
			refillDiamondPrice.SetText(refillPrice);
		};
		#endif
	}
	
	
	// Use this for initialization
	void Start () {
		if ( Debug.isDebugBuild ) {
			developNode.SetActive( true );
		} else {
			developNode.SetActive( false );
		}
	}
	
	public override void OnEnterIdleState() {
		okButton.onTouch += OnOkClicked;
		refillVideo.onTouch += OnVideoClicked;
		#if !NO_IAP
		  if ( Blackboard.Instance.gameParams.refillCostByIAP ) {
			// By IAP
			refillIAPButton.onTouch += OnRefillIAPClicked;
		} else {
			// By Diamonds
			refillDiamondButton.onTouch += OnRefillDiamondClicked;
		};
		#endif
		if ( Debug.isDebugBuild ) {
			refillButton.onTouch += OnRefillClicked;
			fillOneButton.onTouch += OnfillOneClicked;
		}
	}
	
	void OnVideoClicked(BoundingBoxButton b){
		characterPopUp.Dismiss(()=>{
			AnalyticsManager.LogEvent("VideoClicked:GetFuel");
			LoadingPopUp loadingpopup = TRN2Utils.ShowLoadingPopUp("Loading...");
			FyberManager.Instance.LoadVideoReward (()=>{
				AnalyticsManager.LogEvent("VideoCompleted:GetFuel");
				gasMeter.FillOneUnit();
				loadingpopup.Dismiss (()=>{});
			}, ()=>{
				loadingpopup.Dismiss (()=>{});
			});
		});
	}
	
	public override void OnExitIdleState() {
		okButton.onTouch -= OnOkClicked;
		refillVideo.onTouch -= OnVideoClicked;
		#if !NO_IAP
		  if ( Blackboard.Instance.gameParams.refillCostByIAP ) {
			// By IAP
			refillIAPButton.onTouch -= OnRefillIAPClicked;
		} else {
			// By Diamonds
			refillDiamondButton.onTouch -= OnRefillDiamondClicked;
		}
		#endif
		if ( Debug.isDebugBuild ) {
			refillButton.onTouch -= OnRefillClicked;	
			fillOneButton.onTouch -= OnfillOneClicked;
		}
	}
	
	
	void Update() {
		TimeSpan wait = gasMeter.TimeUntilNextDelivery();
		if (wait.Ticks > 0) { 
			waitTimeText.SetText(string.Format("({0:00}:{1:00}:{2:00})", wait.Hours, wait.Minutes, wait.Seconds));
		} else {
			waitTimeText.SetText("(00:00:00)");
		}
		
		if (Debug.isDebugBuild) {
			timeOneText.SetText( string.Format("{0:00}:{1:00}:{2:00}", wait.Hours, wait.Minutes, wait.Seconds));
			wait = gasMeter.TimeUntilFull();
			timeText.SetText( string.Format("{0:00}:{1:00}:{2:00}", wait.Hours, wait.Minutes, wait.Seconds));
		}
	}
	
	void OnOkClicked(BoundingBoxButton _button) {
		characterPopUp.Dismiss(onOkClicked);
	}
	
	void OnRefillDiamondClicked(BoundingBoxButton _button) {
		if ( Blackboard.Instance.saveGame.money2 >= Blackboard.Instance.gameParams.refillCostInDiamonds ) {
			gasMeter.Fill();
			Blackboard.Instance.saveGame.money2 -= Blackboard.Instance.gameParams.refillCostInDiamonds;
			Blackboard.Instance.Save();
			characterPopUp.Dismiss(onOkClicked);
			TRN2Analytics.LogFuelRefillEvent( gasMeter.type.ToString() );
		}
		else {
			characterPopUp.Dismiss(onOkClicked);
			TRN2Utils.ShowCoinsPopUp(1);
		}
	}
	
	void OnRefillIAPClicked(BoundingBoxButton _button) {
		LoadingPopUp loadingPopUp = TRN2Utils.ShowLoadingPopUp("CONNECTING");
		StoreManager.PurchaseProduct("refill",
			// Success
			(_id) => { 
				gasMeter.Fill();
				TRN2Analytics.LogFuelRefillEvent( gasMeter.type.ToString() );
				TRN2Analytics.LogIAPCompleteEvent("Fuel Refill");
				loadingPopUp.Dismiss(()=>{
					characterPopUp.Dismiss(onOkClicked);
				});
			},
			// Failed
			(_error) => {
				loadingPopUp.Dismiss(()=>{
					TRN2Utils.ShowInfoPopUp(_error, ()=>{});
				});
			}
		);
		
		characterPopUp.Dismiss(onOkClicked);
	}
	
	void OnRefillClicked(BoundingBoxButton _button) {
		gasMeter.Fill();
	}
	
	void OnfillOneClicked(BoundingBoxButton _button) {
		gasMeter.FillOneUnit();
	}
}
