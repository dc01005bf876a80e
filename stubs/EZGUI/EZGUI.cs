// Stand-in for the EZ GUI asset's controls (UIButton, UIRadioBtn, SpriteText, POINTER_INFO): the
// host taps a control with Tap(), which hands a TAP pointer event to the control's input delegates;
// a SpriteText keeps its text for the host to print. Nothing is drawn.
using UnityEngine;

public struct POINTER_INFO {
    // Only TAP is ever raised here; NO_CHANGE keeps a blank POINTER_INFO from reading as a tap.
    public enum INPUT_EVENT { NO_CHANGE, TAP }
    public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class AutoSpriteControlBase : MonoBehaviour {
    // A choice: the sprite's width in world units is set per object in a scene; 1 until then.
    public float width = 1f;
    EZInputDelegate inputDelegate;

    public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
    public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

    /// <summary>Host-facing: the control is tapped; its delegates run as the engine runs a script's message.</summary>
    public void Tap() { Engine.Call(this, "Tapped", null); }

    void Tapped() {
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
        if (inputDelegate != null) inputDelegate(ref ptr);
    }
}

public class UIButton : AutoSpriteControlBase { }

public class UIRadioBtn : AutoSpriteControlBase { }

public class SpriteText : MonoBehaviour {
    public string Text = "";
}
