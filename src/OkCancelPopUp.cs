/*
 * A two-button confirmation pop-up. Set stores the text key and both callbacks, and the buttons
 * are listened to only while the pop-up's state machine is idle. A touch picks the matching
 * callback and then moves to the exit state.
 */
using UnityEngine;

public class OkCancelPopUp : TRN2PopUp 
{
    public BoundingBoxButton okButton;
    public BoundingBoxButton cancelButton;
    public BravoText text;

    private OnPopUpDismissed onOk;
    private OnPopUpDismissed onCancel;

    //------------------------------------------------------------------------/
    // FSM Functions
    //------------------------------------------------------------------------/
    public override void OnEnterIdleState()
    {
        okButton.onTouch += new BoundingBoxButton.TouchHandler(OnButtonTouch);
        cancelButton.onTouch += new BoundingBoxButton.TouchHandler(OnButtonTouch);
    }
    
    public override void OnExitIdleState()
    {
        // Removing a newly created delegate still detaches the handler added on entry, because
        // delegate equality compares the target and the method.
        okButton.onTouch -= new BoundingBoxButton.TouchHandler(OnButtonTouch);
        cancelButton.onTouch -= new BoundingBoxButton.TouchHandler(OnButtonTouch);
    }
    
    //------------------------------------------------------------------------/
    // Callbacks
    //------------------------------------------------------------------------/
    public void OnButtonTouch(BoundingBoxButton _button)
    {
        // Touches from any other button match neither branch and are ignored.
        if (_button == okButton)
        {
            // The chosen callback goes into the inherited onPopUpDismissed before the change to
            // stateOut.
            onPopUpDismissed = onOk;
            fsm.ChangeState(stateOut);
        }
        else if (_button == cancelButton)
        {
            onPopUpDismissed = onCancel;
            fsm.ChangeState(stateOut);
        }
    }
    
    //------------------------------------------------------------------------/
    // Public Functions
    //------------------------------------------------------------------------/
    public void Set(string _text, OnPopUpDismissed _onOk, OnPopUpDismissed _onCancel)
    {
        // _text is passed to SetKey, so it is treated as a key rather than shown as is.
        text.SetKey(_text);
        onOk = _onOk;
        onCancel = _onCancel;
    }
}
