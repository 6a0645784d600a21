/*
 * Serializable location record that groups CheckEntity entries, GlobalTask entries and a step
 * count. The constructor overwrites the default of 40.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public class LocationEntity
{
    public List<CheckEntity> lstCheckEntity = null;

    public List<GlobalTask> GlobalTask = null;

    public int CountSteps = 40;
   
    public LocationEntity(List<CheckEntity> _lstCheckEntity, int countSteps, List<GlobalTask> task)
    {
        lstCheckEntity = _lstCheckEntity;
        CountSteps = countSteps;
        this.GlobalTask = task;
    }
}
