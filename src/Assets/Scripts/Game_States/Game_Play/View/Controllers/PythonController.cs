/*
 * Polls the keyboard every frame and calls Execute on each frame while the W key is held down, not
 * just once per press.
 */
using UnityEngine;

namespace Assets.Scripts.Game_States.Game_Play.View.Controllers
{
    internal class PythonController : MonoBehaviour
    {
        private void Start()
        {
        }

        public void Execute()
        {
        }

        void Update()
        {
            if (Input.GetKey(KeyCode.W))
            {
               Execute();
            }
        }
    }
}
