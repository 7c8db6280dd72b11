using UnityEngine;

namespace Constructor
{
    /// <summary>
    /// Подпись над объектом сцены (имя объекта или оси).
    /// </summary>
    public class GUIname : MonoBehaviour
    {
        public string objectName;

        private void OnGUI()
        {
            Camera view = Camera.main;
            if (view == null)
                return;
            // Точка в осях камеры; за камерой подпись не рисуется
            Vector3 local = view.transform.InverseTransformPoint(transform.position);
            if (local.z <= 0)
                return;
            float halfAngle = view.fieldOfView * Mathf.Deg2Rad / 2;
            float pixels = Screen.height / 2f / (local.z * Mathf.Sin(halfAngle) / Mathf.Cos(halfAngle));
            GUI.Box(new Rect(Screen.width / 2f + local.x * pixels, Screen.height / 2f - local.y * pixels, 80, 22), objectName);
        }
    }
}
