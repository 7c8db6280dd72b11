/*
 * Pulses the attached Image between white and the color given to SetColor, over repeating
 * two-second cycles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game_States.Selection_Competition.Inventory
{
    [RequireComponent(typeof(Image))]
    public class FrameBlame : MonoBehaviour
    {
        private Image _image;
        private Color _color;

        public void SetColor(Color color)
        {
            _color = color;
        }

        void Start()
        {
            _image = GetComponent<Image>();
        }

        void Update()
        {
            // PingPong takes the blend from 0 to 1 and back every two seconds; at Time.time 1.5 it
            // is 0.5, halfway.
            _image.color = Color.Lerp(Color.white, _color, Mathf.PingPong(Time.time, 1.0f));
        }
    }
}
