using DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters;
using GalbeVia;
using UnityEngine;

/// <summary>
/// Фигура разведчика. Он летает, поэтому любое движение - плавный перелёт в целевую клетку, а кроме
/// поворотов направо и налево он наклоняется вверх и вниз. Модель (TScout) вызывает его напрямую.
/// </summary>
public class GScout : GConstructor
{
    /// <summary>
    /// Наклон в шагах, как DirVertical модели: -1 вниз, 0 прямо, 1 вверх.
    /// </summary>
    private int tilt;

    public void WalkUp(Position position)
    {
        Fly(position, Actions.walkForward, "WalkForward");
    }

    public void WalkDown(Position position)
    {
        Fly(position, Actions.walkBackward, "WalkBackward");
    }

    public void TurnUp(Directions direction)
    {
        Tilt(direction, 1);
    }

    public void TurnDown(Directions direction)
    {
        Tilt(direction, -1);
    }

    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
        tilt = 0;
        base.GResetLevel(pos, dir);
    }

    /// <summary>
    /// Вместо шагов GConstructor: в полёте фигура смещается прямо к цели и доворачивается к
    /// destinationRotation; ToIdle ставит её точно в клетку.
    /// </summary>
    private void Update()
    {
        if (!inAction)
            return;
        if (currentAction == Actions.turnLeft || currentAction == Actions.turnRight)
            transform.rotation = Quaternion.Lerp(transform.rotation, destinationRotation, Time.deltaTime * TurningAnimationSpeed);
        else
            transform.position = Vector3.MoveTowards(transform.position, destinationPoint, Time.deltaTime * WalkingAnimationSpeed);
    }

    private void Fly(Position position, Actions action, string trigger)
    {
        destinationPoint = new Vector3(position.y, position.z - 0.5f, position.x);
        inAction = true;
        currentAction = action;
        animatorController.SetTrigger(trigger);
        Invoke("ToIdle", WalkingAnimationSpeed);
    }

    private void Tilt(Directions direction, int step)
    {
        tilt += step;
        // Рысканье как в GConstructor (север -90°, восток 0°, юг 90°, запад 180°), наклон по 30° за шаг.
        float yaw = ((int)direction - 2) * 90;
        destinationRotation = Quaternion.Euler(-30 * tilt, yaw, 0);
        inAction = true;
        currentAction = step > 0 ? Actions.turnRight : Actions.turnLeft;
        animatorController.SetTrigger(step > 0 ? "TurnRight" : "TurnLeft");
        Invoke("ToIdle", TurningAnimationSpeed);
    }
}
