/*
 * Animates a TextMeshPro label through a small state machine. Show sets the text and starts a
 * fade-and-grow in, Update moves a timer from 0 to 1 through the IN, STAY and OUT phases each
 * frame, and Hide drops straight back to idle. If Show is called while a message is already up,
 * the new text is queued in nextMessage and the current one is sent to OUT. When OUT ends, Update
 * shows the queued text. Show needs the text component cached in Start, so Start must run first.
 */
using UnityEngine;
using TMPro;
using H.Games.SlingDrift;

namespace H.Games.SlingDrift
{
    public class PopMessage : MonoBehaviour
    {

        /// <summary>
        /// Within each of IN, STAY and OUT, messageTimer runs from 0 to 1 before the next state
        /// begins.
        /// </summary>
        private const int MESSAGE_STATE_NONE = -1;
        private const int MESSAGE_STATE_IN = 0;
        private const int MESSAGE_STATE_STAY = 1;
        private const int MESSAGE_STATE_OUT = 2;

        private TextMeshProUGUI textMessage;

        private float messageTimer;

        private string currentMessage = string.Empty;
        private string nextMessage = string.Empty;
        private int messageState = MESSAGE_STATE_NONE;

        /// <summary>
        /// Per-second rates of messageTimer, so a phase lasts 1/speed seconds: 3.0 gives a fade of
        /// about a third of a second, and 1.0 gives a one-second stay.
        /// </summary>
        public float messageInSpeed = 3.0f;
        public float messageStaySpeed = 1.0f;
        public float messageOutSpeed = 3.0f; 

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start() {
            textMessage = GetComponent<TextMeshProUGUI>();
            textMessage.alpha = 0.0f;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update() {
			
			float localTime = messageTimer;

			switch (messageState) {
			case MESSAGE_STATE_NONE:
				break;
			case MESSAGE_STATE_IN:

				// easing
				localTime = localTime * localTime * (3 - 2 * localTime);

				// localTime has been passed through smoothstep t*t*(3-2t). At t=0.25 alpha is
				// 0.15625, at t=0.5 it is 0.5, and the scale rises with it from 0.7 to 1.0.
				textMessage.alpha = localTime;
				float newScaleA = 0.7f + 0.3f * localTime;
				Vector3 scaleVectorA = new Vector3 (newScaleA, newScaleA, newScaleA);
				textMessage.transform.localScale = scaleVectorA;

				// The timer is advanced after drawing, so the frame that reaches 1 is drawn at the
				// previous value, and STAY sets full alpha on the next frame.
				messageTimer += Time.deltaTime * messageInSpeed;
				if (messageTimer >= 1.0f) {
					messageTimer = 0.0f;
					messageState = MESSAGE_STATE_STAY;
				}
				break;
			case MESSAGE_STATE_STAY:
				textMessage.alpha = 1.0f;

				messageTimer += Time.deltaTime * messageStaySpeed;
				if (messageTimer >= 1.0f) {
					messageTimer = 0.0f;
					messageState = MESSAGE_STATE_OUT;
				}
				break;
			case MESSAGE_STATE_OUT:
				
				// easing
				localTime = localTime * localTime * (3 - 2 * localTime);

				// This mirrors IN: alpha falls from 1 to 0 and the scale shrinks from 1.0 to 0.7.
				textMessage.alpha = 1.0f - localTime;
				float newScale = 1.0f - 0.3f * localTime;
				Vector3 scaleVector = new Vector3 (newScale, newScale, newScale);
				textMessage.transform.localScale = scaleVector;

				messageTimer += Time.deltaTime * messageOutSpeed;
				if (messageTimer >= 1.0f) {
                    messageTimer = 0.0f;
                    textMessage.alpha = 0.0f;
                    messageState = MESSAGE_STATE_NONE;
                    // The state is set to NONE first, so Show takes its fresh-start branch for the
                    // queued text.
                    if (!string.IsNullOrEmpty(nextMessage))
                    {
                        currentMessage = nextMessage;
                        nextMessage = string.Empty;
                        Show(currentMessage, false);
                    }				
                }
				break;
			}
        }

        /// <summary>
        /// Shows the given message.
        /// </summary>
        /// <param name="message">Message.</param>
        public void Show(string message, bool force = false) {

            // While busy, the new text replaces any earlier queued one and the current message
            // goes to OUT. With force the timer is set to 1, so OUT ends on the next Update and
            // the queued text starts at once. Without force, an OUT already under way keeps its
            // progress.
            if (messageState != MESSAGE_STATE_NONE)
            {
                nextMessage = message;
                if (messageState != MESSAGE_STATE_OUT)
                {
                    messageState = MESSAGE_STATE_OUT;
                    messageTimer = force ? 1.0f : 0.0f;
                }
                if (force) messageTimer = 1.0f;
            }
            else
            {
                // From idle, the message starts hidden at the beginning of IN.
                currentMessage = message;
                messageState = MESSAGE_STATE_IN;
                messageTimer = 0.0f;
                textMessage.alpha = 0.0f;
                textMessage.text = message;
            }
        }
    
        /// <summary>
        /// Hides the message.
        /// </summary>
        public void Hide() {
            // Only alpha, state and timer are reset here. Scale and any queued nextMessage are
            // left as they are.
            textMessage.alpha = 0.0f;
            messageState = MESSAGE_STATE_NONE;
            messageTimer = 0.0f;
        }

        /// <summary>
        /// Checks visibility of this popup
        /// </summary>
        /// <returns><c>true</c>, if currently visible, <c>false</c> otherwise.</returns>
        public bool IsVisible() {
            // The fading phases count as visible too.
            return !(messageState == MESSAGE_STATE_NONE);
        }
    }
}
