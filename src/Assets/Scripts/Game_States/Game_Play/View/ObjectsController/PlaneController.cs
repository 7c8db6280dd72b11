using UnityEngine;

namespace Assets.Scripts.Game_States.Game_Play.View.ObjectsController
{
    /// <summary>
    /// Плоская плитка префаба "PlaneCube": размер в клетках, подъём над полом клетки и точка,
    /// от которой плитка растягивается.
    /// </summary>
    public class PlaneController : MonoBehaviour
    {
        public Transform plane;

        private int scaleX = 1;
        private int scaleY = 1;
        private float yOffset;
        private PlanePivot pivot = PlanePivot.Center;

        public void SetScaleX(int value)
        {
            scaleX = value;
            Refresh();
        }

        public void SetScaleY(int value)
        {
            scaleY = value;
            Refresh();
        }

        public void SetYOffset(float value)
        {
            yOffset = value;
            Refresh();
        }

        public void SetPivot(PlanePivot value)
        {
            pivot = value;
            Refresh();
        }

        /// <summary>
        /// Плитка лежит на полу клетки (-0.5). Масштаб X идёт по оси X уровня (x сцены - ось Y уровня,
        /// z сцены - ось X). От угла плитка растёт в сторону, противоположную углу: от северо-западного
        /// угла плитка 3x3 сдвигается на клетку к югу (+y уровня) и к востоку (+x уровня).
        /// </summary>
        private void Refresh()
        {
            float shiftX = (scaleX - 1) / 2f;
            float shiftY = (scaleY - 1) / 2f;
            Vector3 position = new Vector3(0, yOffset - 0.5f, 0);
            switch (pivot)
            {
                case PlanePivot.NorthWest: position += new Vector3(shiftY, 0, shiftX); break;
                case PlanePivot.NorthEast: position += new Vector3(shiftY, 0, -shiftX); break;
                case PlanePivot.SouthEast: position += new Vector3(-shiftY, 0, -shiftX); break;
                case PlanePivot.SouthWest: position += new Vector3(-shiftY, 0, shiftX); break;
            }
            plane.localPosition = position;
            plane.localScale = new Vector3(scaleY, 1, scaleX);
        }
    }
}
