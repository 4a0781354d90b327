/*
 * Fields of an "mkick" request. GetDictionary pairs each value with its key name from
 * ServerFieldsManager, so the wire keys are changed only there.
 */
using System.Collections.Generic;
using Networking.Data;
using Networking.Managers;
using UnityEngine;

public class MkickData : IActionData
{
    public string UId { get; set; }
    public string WId { get; set; }
    public string SId { get; set; }
    public string Id { get; set; }
    public string MId { get; set; }

    /// <summary>
    /// Explicit implementation: callers must hold the object as IActionData to call it.
    /// </summary>
    Dictionary<string, string> IActionData.GetDictionary()
    {
        ServerFieldsManager sfm = ServerFieldsManager.Instance;
        return new Dictionary<string, string>()
        {
            {sfm.UIdName,UId},
            {sfm.WIdName,WId},
            {sfm.SIdName,SId},
            {sfm.IdName,Id},
            {sfm.MIdName,MId}
        };
    }



}
