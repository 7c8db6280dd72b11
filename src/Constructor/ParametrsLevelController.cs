using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace Constructor
{
    /// <summary>
    /// Панель параметров уровня: как выбирается следующий уровень после победы (по списку уровней
    /// или по точке выхода) и точки выхода со своими следующими уровнями.
    /// </summary>
    public class ParametrsLevelController : MonoBehaviour
    {
        /// <summary>
        /// Параметры строящегося уровня; при загрузке уровня сюда попадают его параметры.
        /// </summary>
        public OptionsLevel optionsLevel = new OptionsLevel();

        public Dropdown ddTypeTransition;
        public InputField ifNextLevel;
        // Клетка точки выхода "x y z"; пустая - общая точка выхода для любой клетки
        public InputField ifExitPoint;

        public void OnChangeTypeTransition()
        {
            optionsLevel.currentTypeTransition = (OptionsLevel.TypeTransition)ddTypeTransition.value;
        }

        /// <summary>
        /// Точка выхода с номером следующего уровня из ifNextLevel.
        /// </summary>
        public void AddExitPoint()
        {
            OptionsLevel.PropertyExitPoint exitPoint = new OptionsLevel.PropertyExitPoint
            {
                nextLevelByPosition = int.Parse(ifNextLevel.text),
                changePropertyPlayers = new Dictionary<string, Dictionary<string, int>>()
            };
            if (ifExitPoint.text == string.Empty)
            {
                optionsLevel.globalExitPoint = exitPoint;
                return;
            }
            string[] cell = ifExitPoint.text.Split(' ');
            if (optionsLevel.exitPoints == null)
            {
                optionsLevel.exitPoints = new Dictionary<Position, OptionsLevel.PropertyExitPoint>();
            }
            optionsLevel.exitPoints[new Position(int.Parse(cell[0]), int.Parse(cell[1]), int.Parse(cell[2]))] = exitPoint;
        }
    }
}
