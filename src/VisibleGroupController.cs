/*
 * Controls which map groups show in the gameplay view. allSectors maps a sector id to the group
 * ids it contains, and reliefs and adapters match a group through levelConstructObject.
 * SetActiveSector toggles visibility of every relief in a sector, VisibleSector switches tops off
 * in the current sector and on elsewhere, and ResetGroupVisible applies the start lists to the
 * view's GroupObject entries. Initial must run first, since these read the stored view, and it
 * hooks ResetGroupVisible to the map-reset event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalbeVia;

public class VisibleGroupController
{
    public List<int> activeStartGroup;
    public Dictionary<int, List<int>> allSectors;
    public int currentSector;
    public List<int> deActiveStartGroup;
    private bool roofActive;
    public List<int> roofGroups;
    private UIGamePlay view;
    public VisibleGroupController()
    {
        activeStartGroup = new List<int>();
        deActiveStartGroup = new List<int>();
        // Roof groups default to the single id 1, which ActiveRoof passes to SetActiveSector as a
        // sector id.
        roofActive = true;
        List<int> groups = new List<int>();
        groups.Add(1);
        roofGroups = groups;
    }

    public void Initial(UIGamePlay view)
    {
        this.view = view;
        // An allSectors map set before Initial is kept; an empty one is created only when none
        // exists.
        if (allSectors == null)
        {
            allSectors = new Dictionary<int, List<int>>();
        }
        view.buffer.Subscribe(keyEvents.on_GamePlay_View_ResetMap, new MethodContainer(delegate (object data)
        {
            ResetGroupVisible();
        }));
    }

    /// <summary>
    /// Scans every relief in the view on each call, so cost grows with map size times groups
    /// requested.
    /// </summary>
    private List<GRelief> GetReliefByIdGroup(int idGroup)
    {
        List<GRelief> result = new List<GRelief>();
        foreach (KeyValuePair<Position, GRelief> pair in view.reliefObjectView)
        {
            if (pair.Value.levelConstructObject != idGroup)
            {
                continue;
            }
            result.Add(pair.Value);
        }
        return result;
    }

    private List<GOAdapter> GetObjectsByIdGroup(int idGroup)
    {
        List<GOAdapter> result = new List<GOAdapter>();
        foreach (KeyValuePair<string, GOAdapter> pair in view.viewGO)
        {
            if (pair.Value.modelGO.levelConstructObject != idGroup)
            {
                continue;
            }
            result.Add(pair.Value);
        }
        return result;
    }

    public void SetActiveSector(int idSector, bool active)
    {
        // A sector id missing from allSectors throws KeyNotFoundException.
        foreach (int id in allSectors[idSector])
        {
            foreach (GRelief grelief in GetReliefByIdGroup(id))
            {
                if (active)
                {
                    grelief.SwitchVisible(true);
                }
                else
                {
                    grelief.SwitchVisible(false);
                }
            }
        }
    }

    public void VisibleSector(int idSector)
    {
        // Example: with sectors 1 and 2, VisibleSector(2) calls SwitchOffTop on sector 2's reliefs
        // and SwitchOnTop on sector 1's.
        currentSector = idSector;
        foreach (KeyValuePair<int, List<int>> allSector in allSectors)
        {
            foreach (int id in allSector.Value)
            {
                foreach (GRelief grelief in GetReliefByIdGroup(id))
                {
                    if (allSector.Key == currentSector)
                    {
                        grelief.SwitchOffTop();
                    }
                    else
                    {
                        grelief.SwitchOnTop();
                    }
                }
            }
        }
    }

    public void ActiveRoof(bool active)
    {
        if (roofGroups != null)
        {
            foreach (int id in roofGroups)
            {
                SetActiveSector(id, active);
            }
            // roofActive changes only when roofGroups is non-null.
            roofActive = active;
        }
    }

    public void ResetGroupVisible()
    {
        if (deActiveStartGroup != null)
        {
            // Inactive groups are applied before active ones, so an id in both lists ends up
            // active.
            foreach (int id in deActiveStartGroup)
            {
                view.GroupObject[id].SetActive(false);
            }
        }
        if (activeStartGroup != null)
        {
            foreach (int id in activeStartGroup)
            {
                view.GroupObject[id].SetActive(true);
            }
        }
    }
}
