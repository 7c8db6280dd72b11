/*
 * Keeps a table of animation options keyed by id and runs each option on an AIMovements group
 * looked up by index in the view's GroupObject. Play sets up the group's start, waypoints and
 * speed, points the camera at it and starts it. When the group passes its last waypoint, it calls
 * StopPlayCurrentAnimantion, which switches groups on and off, idles the named robot and either
 * chains nextAnimation or marks playback ended and optionally raises the victory event. Initial
 * must supply the view, and allAnimation must be filled, before any play or reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationsController
{
    /// <summary>
    /// Several ids may name the same group through idGroupAnimation.
    /// </summary>
    public Dictionary<int, AnimationOption> allAnimation;

    public int currentIdAnimation;

    public bool IsPlay;

    public bool IsShowWindowPromocode;

    public List<int> victoryAnimations;

    private UIGamePlay view;

    /// <summary>
    /// A group shared by several options is reset once per option.
    /// </summary>
    public void ResetAnimations()
    {
        foreach (var item in allAnimation)
        {
            var group = view.GroupObject[item.Value.idGroupAnimation];
            var ai = group.GetComponent<AIMovements>();
            ai.Reset();
        }
    }

    public void Initial(UIGamePlay view)
    {
        this.view = view;
    }

    public void Play(int idAnimation)
    {
        currentIdAnimation = idAnimation;

        // The parameter is forced to 0, so timeScale becomes 1 and AIMovements divides its speed
        // by 1.
        Configs.SetParametr("speedAnimation", 0);
        Time.timeScale = 1 + Configs.GetParametr<int>("speedAnimation");

        // An empty name means no robot. A non-empty name must map to a GHuman, or the cast throws.
        if (allAnimation[currentIdAnimation].robotNameAction != string.Empty)
        {
            var name = allAnimation[currentIdAnimation].robotNameAction;
            ((GHuman)view.viewGO[name]).animatorController.SetInteger("State", 1);
        }

        if (allAnimation[currentIdAnimation].deActiveStartGroups != null)
        {
            foreach (int item in allAnimation[currentIdAnimation].deActiveStartGroups)
            {
                view.GroupObject[item].SetActive(false);
            }
        }
        
        var group = view.GroupObject[allAnimation[currentIdAnimation].idGroupAnimation];
        var ai = group.GetComponent<AIMovements>();

        if (allAnimation[currentIdAnimation].changeStart)
            ai.RefreshStartPosition(allAnimation[currentIdAnimation].startCoordinate);

        ai.SetTargets(allAnimation[currentIdAnimation].targets, allAnimation[currentIdAnimation].IsInterpol);
        // Passes a stop distance of 0.2 and the id that the group will hand back.
        ai.Play(allAnimation[currentIdAnimation].speed, 1f / 5, currentIdAnimation);
        // SetTarget with a transform also sets the camera distance to 30.
        view.cameraMove.SetTarget(view.GroupObject[allAnimation[currentIdAnimation].idGroupAnimation].transform);

        IsPlay = true;
    }

    /// <summary>
    /// Each call to Play overwrites currentIdAnimation; each group hands its own id back to
    /// StopPlayCurrentAnimantion when it ends.
    /// </summary>
    public void PlayVictoryAnimation()
    {
        if (victoryAnimations == null || victoryAnimations.Count == 0) return;
        // Every group is started in the same call, so the runs move at once. Options sharing a
        // group leave it on the last option's waypoints.
        foreach (var animationOption in victoryAnimations)
        {
            Play(animationOption);
        }
    }

    public void StopPlayCurrentAnimantion(int idAnimation)
    {
        // Uses the id the group handed back, so the right option applies even when several run at
        // once.
        currentIdAnimation = idAnimation;
        var action = allAnimation[currentIdAnimation];
        if (action.activeGroups != null)
        foreach (int item in action.activeGroups)
        {
            view.GroupObject[item].SetActive(true);
        }
        
        if (action.deActiveGroups != null)
        foreach (int item in action.deActiveGroups)
        {
            view.GroupObject[item].SetActive(false);
        }

        if (allAnimation[currentIdAnimation].robotNameAction != string.Empty)
        {
            var name = allAnimation[currentIdAnimation].robotNameAction;
            ((GHuman)view.viewGO[name]).ToIdle();
        }

        // A value of -1 (the default) ends the chain. For example, option 4 with nextAnimation 5
        // starts option 5 right away.
        if (action.nextAnimation != -1)
        {
            Play(action.nextAnimation);
        }
        else
        {
            IsPlay = false;
            if(IsShowWindowPromocode)
            {
                // Raised at most once per setting of the flag, which is cleared right after.
                view.buffer.Notify(keyEvents.on_View_Championship_Victory, null);
                IsShowWindowPromocode = false;
            }
        }
    }

    /// <summary>
    /// Collects every group id that any option refers to, in all four fields. Contains keeps each
    /// id once, in the order first met.
    /// </summary>
    public List<int> GetAllUseGroup()
    {
        List<int> buffer = new List<int>();
        foreach (var item in allAnimation)
        {
            if (!buffer.Contains(item.Value.idGroupAnimation))
            {
                buffer.Add(item.Value.idGroupAnimation);
            }
            if (item.Value.activeGroups != null)
            {
                foreach (var id in item.Value.activeGroups)
                {
                    if (!buffer.Contains(id))
                    {
                        buffer.Add(id);
                    }
                }
            }
            if (item.Value.deActiveGroups != null)
            {
                foreach (var id in item.Value.deActiveGroups)
                {
                    if (!buffer.Contains(id))
                    {
                        buffer.Add(id);
                    }
                }
            }
            if (item.Value.deActiveStartGroups != null)
            {
                foreach (var id in item.Value.deActiveStartGroups)
                {
                    if (!buffer.Contains(id))
                    {
                        buffer.Add(id);
                    }
                }
            }
        }
        return buffer;
    }

    /// <summary>
    /// targets must be non-null and non-empty, since Play reads targets[0].
    /// </summary>
    public class AnimationOption
    {
        public List<int> activeGroups;
        public bool changeStart;
        public List<int> deActiveGroups;
        public List<int> deActiveStartGroups;
        public bool IsInterpol;
        public int idGroupAnimation;
        public int nextAnimation = -1;
        public string robotNameAction = string.Empty;
        public float speed = 3f;
        public Vector3 startCoordinate;
        public List<Vector3> targets;
    }
}
