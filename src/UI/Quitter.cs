/*
 * Requests application exit the first time Escape is pressed. The QUITTING state then ignores
 * further presses, so each component calls Application.Quit at most once.
 */
using UnityEngine;

namespace Ixrito.UI
{
    public class Quitter : MonoBehaviour
    {
        enum STATE
        {
            IDLE,
            QUITTING
        }
        private STATE _state;

        private void Update()
        {
            switch(_state)
            {
                case STATE.IDLE:
                    if(Input.GetKeyDown(KeyCode.Escape))
                    {
                        _state = STATE.QUITTING;
                        Application.Quit();
                    }
                    break;

                case STATE.QUITTING:
                    break;
            }
        }
    }
}
