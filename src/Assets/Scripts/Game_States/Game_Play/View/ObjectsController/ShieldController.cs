using UnityEngine;

namespace Assets.Scripts.Game_States.Game_Play.View.ObjectsController
{
    /// <summary>
    /// Щит защитника (дочерний объект "Shield"): при включении вырастает до полного размера, при
    /// выключении сжимается.
    /// </summary>
    public class ShieldController : MonoBehaviour
    {
        public float speed = 3f;
        private Vector3 targetScale = Vector3.one;

        public void Activate()
        {
            transform.localScale = Vector3.zero;
            targetScale = Vector3.one;
        }

        public void Deactivate()
        {
            targetScale = Vector3.zero;
        }

        private void Update()
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Time.deltaTime * speed);
        }
    }
}
