/*
 * Forwards the close click, with this panel's object, to the gameplay controller.
 */
using UnityEngine;

public class InstructionsPanel : MonoBehaviour {

    public void _Close()
    {
        GamePlayController.Instance._CloseIntructionsPanelButton(gameObject);
    }
}
