/*
 * Converts the "replicas" array of a LitJson document into typed cutscene action parameter objects
 * and stores each one in the matching list of a CutScenesData. parseActions walks the array in
 * index order and hands each element to parseAction, which picks a per-act parser from the
 * element's "act" string. Each parser creates its parameters object, sets its act value, fills the
 * shared fields through ParseDefaultParameters and then reads its own optional keys from the
 * element's "params" object. The array index becomes each action's order. Any failure is rethrown
 * as a plain Exception whose message gets the act name and then the action index appended.
 */
using System;
using System.Collections.Generic;
using GameDataModel;
using LitJson;
using TutorialScripts.NewCutScene;
using TutorialScripts.NewCutScene.BlockInterface;
using TutorialScripts.NewCutScene.BlockTarget;
using TutorialScripts.NewCutScene.ChangeInterfaceState;
using TutorialScripts.NewCutScene.Click;
using TutorialScripts.NewCutScene.Destroy;
using TutorialScripts.NewCutScene.Focus;
using TutorialScripts.NewCutScene.Follow;
using TutorialScripts.NewCutScene.HighLight;
using TutorialScripts.NewCutScene.Instantiate;
using TutorialScripts.NewCutScene.Mark;
using TutorialScripts.NewCutScene.Move;
using TutorialScripts.NewCutScene.Say;
using TutorialScripts.NewCutScene.SceneClick;
using TutorialScripts.NewCutScene.Tween;
using TutorialScripts.NewCutScene.UIHighlight;
using TutorialScripts.NewCutScene.UnblockInterface;
using TutorialScripts.NewCutScene.UnblockTarget;
using TutorialScripts.NewCutScene.UnFade;
using TutorialScripts.NewCutScene.Unfollow;
using TutorialScripts.NewCutScene.UseAnimation;
using TutorialScripts.NewCutScene.GetMaterials;
using TutorialScripts.NewCutScene.WalkTo;
using TutorialScripts.NewCutScene.Hand;
using TutorialScripts.NewCutScene.MarkUI;
using UnityEngine;
using TutorialScripts.NewCutScene.Fade;
using TutorialScripts.NewCutScene.Particle;

/// <summary>
/// Holds the JSON root in the dataToSearch field. parseActions and getTest both read that root's
/// "replicas" array, so the root passed to the constructor must contain it.
/// </summary>
public class CutScenesJsonParserHelper : JsonParserHelper
{
    /// <summary>
    /// Keeps a reference to the given JSON root for later parsing calls. Nothing is read or
    /// validated here, so a root without "replicas" only fails once a parsing method runs.
    /// </summary>
    public CutScenesJsonParserHelper(JsonData dataToSearch)
    {
        this.dataToSearch = dataToSearch;
    }

    /// <summary>
    /// Parses every replica in array order and appends each recognised action to the matching typed
    /// list on data. The local result list is only created and returned; the parsed objects reach
    /// the caller through data.
    /// </summary>
    internal List<BaseParameters> parseActions(CutScenesData data)
    {
        List<BaseParameters> result = new List<BaseParameters>();
        // The replicas lookup in this loop condition is outside the try, so an error in reaching
        // the array is not tagged with an action index.
        for (int i = 0; i < dataToSearch["replicas"].Count; i++)
        {
            try
            {
                // An element is accepted only if it is a JSON object that has an "act" key.
                // Arrays, strings, numbers and objects without "act" all take the else branch and
                // stop the whole parse.
                if (dataToSearch["replicas"][i].IsObject && dataToSearch["replicas"][i].Keys.Contains("act"))
                {
                    parseAction(dataToSearch["replicas"][i], i, data);
                }
                else
                {
                    // This exception is caught by the catch just below, so its final message names
                    // the index twice. For index 2 it reads " No act field in action index = 2
                    // Action index = 2".
                    throw new Exception(" No act field in action index = " + i);
                }
            }
            catch (Exception e)
            {
                // Rewrapping keeps only the message, so the original exception type and stack
                // trace are lost. A failed float parse in replica 3 of a Say act ends up as the
                // parse error text followed by " parameter name 'Say' Action index = 3".
                throw new Exception(e.Message + " Action index = " + i);
            }
        }
        return result;
    }

    /// <summary>
    /// Scans the replicas for the first element whose act is "BlockInterface" and builds its
    /// parameters in the same way parseBlockInterface does. It returns null when there is no such
    /// element. The result is not added to any CutScenesData, and its order field is left unset.
    /// </summary>
    public BlockInterfaceParameters getTest()
    {
        for (int i = 0; i < dataToSearch["replicas"].Count; i++)
        {
            // The act name must match "BlockInterface" exactly, including case. Elements before
            // the match are skipped, even if they are malformed.
            if (dataToSearch["replicas"][i].IsObject
                && dataToSearch["replicas"][i].Keys.Contains("act")
                && dataToSearch["replicas"][i].IsObject
                && dataToSearch["replicas"][i]["act"].ToString() == "BlockInterface")
            {
                JsonData dataJSon = dataToSearch["replicas"][i];
                var result = new BlockInterfaceParameters();
                result.act = Acts.BlockInterfaceAct;
                ParseDefaultParameters(result, dataJSon);

                if (dataJSon.Keys.Contains("params"))
                {
                    if (dataJSon["params"].Keys.Contains("cameraOn"))
                    {
                        result.cameraOn = bool.Parse(dataJSon["params"]["cameraOn"].ToString());
                    }
                }
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Maps one replica to its parameters object according to its "act" string. The new object is
    /// added to the CutScenesData list for that act and given order as its position in the replicas
    /// array. Every parser called here returns the exact type cast in its case, so the as casts
    /// never add null to the lists.
    /// </summary>
    private BaseParameters parseAction(JsonData jsonData, int order, CutScenesData data)
    {
        try
        {
            BaseParameters params2;
            // The act names are compared as exact, case-sensitive strings. For example, "UnFollow"
            // is recognised but "Unfollow" falls to the default branch.
            switch (jsonData["act"].ToString())
            {
                case "Highlight":
                    params2 = parseHighLight(jsonData);
                    // Each object is added to its list before order is assigned below. The list
                    // holds the same instance, so it still sees the order value once it is set.
                    data.highlightParameters.Add(params2 as HighlightParameters);
                    break;
                case "Tween":
                    params2 = parseTween(jsonData);
                    data.tweenParameters.Add(params2 as TweenParameters);
                    break;
                case "WalkTo":
                    params2 = parseWalkTo(jsonData);
                    data.walkParameteres.Add(params2 as WalkParameteres);
                    break;
                case "Mark":
                    params2 = parseMarkAct(jsonData);
                    data.markParameters.Add(params2 as MarkParameters);
                    break;
                case "UIHighlight":
                    params2 = parseUIHighlight(jsonData);
                    data.uiHighlightParameters.Add(params2 as UIHighlightParameters);
                    break;
                case "BlockInterface":
                    params2 = parseBlockInterface(jsonData);
                    data.blockInterfaceParameters.Add(params2 as BlockInterfaceParameters);
                    break;
                case "ChangeInterfaceState":
                    params2 = parseChangeInterfaceState(jsonData);
                    data.changeInterfaceStateParameters.Add(params2 as ChangeInterfaceStateParameters);
                    break;
                case "Click":
                    params2 = parseClick(jsonData);
                    data.clickParameters.Add(params2 as ClickParameters);
                    break;
                case "SceneClick":
                    params2 = parseSceneClick(jsonData);
                    data.sceneClickParameters.Add(params2 as SceneClickParameters);
                    break;
                case "Destroy":
                    params2 = parseDestroy(jsonData);
                    data.destroyParameters.Add(params2 as DestroyParameters);
                    break;
                case "Focus":
                    params2 = parseFocus(jsonData);
                    data.focusParameters.Add(params2 as FocusParameters);
                    break;
                case "Follow":
                    params2 = parseFollow(jsonData);
                    data.followParameters.Add(params2 as FollowParameters);
                    break;
                case "Instantiate":
                    params2 = parseInstantiate(jsonData);
                    data.instantiateParameters.Add(params2 as InstantiateParameters);
                    break;
                case "Move":
                    params2 = parseMove(jsonData);
                    data.moveParameters.Add(params2 as MoveParameters);
                    break;
                case "Say":
                    params2 = parseSay(jsonData);
                    data.sayParameters.Add(params2 as SayParameters);
                    break;
                case "UnblockInterface":
                    params2 = parseUnblockInterface(jsonData);
                    data.unblockInterfaceParameters.Add(params2 as UnblockInterfaceParameters);
                    break;
                case "UnFollow":
                    params2 = parseUnfollow(jsonData);
                    data.unfollowParameters.Add(params2 as UnfollowParameters);
                    break;
                case "Fade":
                    params2 = parseFade(jsonData);
                    data.fadeParameteres.Add(params2 as FadeParameteres);
                    break;
                case "UnFade":
                    params2 = parseUnFade(jsonData);
                    data.unFadeParameteres.Add(params2 as UnFadeParameteres);
                    break;
                case "Hand":
                    params2 = parseHand(jsonData);
                    data.handParameters.Add(params2 as HandParameters);
                    break;
                case "Drag":
                    params2 = parseDrag(jsonData);
                    data.dragParameters.Add(params2 as DragParameters);
                    break;
                case "MarkUI":
                    params2 = parseMarkUI(jsonData);
                    data.markUIParameters.Add(params2 as MarkUIParameters);
                    break;
                case "UseAnimation":
                    params2 = parseUseAnimation(jsonData);
                    data.useAnimationParameters.Add(params2 as UseAnimationParameters);
                    break;
                case "GetMaterials":
                    params2 = parseGetMaterials(jsonData);
                    data.getMaterialsParameters.Add(params2 as GetMaterialsParameters);
                    break;
                case "Particle":
                    params2 = parseParticle(jsonData);
                    data.particleParameters.Add(params2 as ParticleParameters);
                    break;
                case "BlockTarget":
                    params2 = parseBlockTarget(jsonData);
                    data.blockTargetParameters.Add(params2 as BlockTargetParameters);
                    break;
                case "UnblockTarget":
                    params2 = parseUnblockTarget(jsonData);
                    data.unblockTargetParameters.Add(params2 as UnblockTargetParameters);
                    break;
                default:
                    // An unrecognised act name produces no parameters object and adds nothing to
                    // data. parseActions ignores the return value, so such replicas are skipped
                    // silently and leave a gap in the order numbers.
                    return null;
            }
            // order is the replica's index in the JSON array. With replicas [Say, Unknown, Click],
            // Say gets 0 and Click gets 2.
            params2.order = order;
            return params2;
        }
        catch (Exception e)
        {
            // Adds the act name to the failure message. The outer catch in parseActions then adds
            // the action index after it.
            throw new Exception(e.Message + " parameter name '" + jsonData["act"].ToString() + "'");
        }
    }

    /// <summary>
    /// Reads the optional scale, rotation and x/y position of an on-screen marker. Keys that are
    /// absent leave the constructor's values in place.
    /// </summary>
    private MarkUIParameters parseMarkUI(JsonData jsonData)
    {
        var prms = new MarkUIParameters();
        prms.act = Acts.MarkUIAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("scale"))
            {
                prms.Scale = float.Parse(jsonData["params"]["scale"].ToString());
            }

            if (jsonData["params"].Keys.Contains("rotation"))
            {
                prms.Rotation = float.Parse(jsonData["params"]["rotation"].ToString());
            }
            // Only x and y are written into the existing Position. Both are required once
            // "position" is present, and any other component keeps its initial value.
            if (jsonData["params"].Keys.Contains("position"))
            {
                prms.Position.x = float.Parse(jsonData["params"]["position"]["x"].ToString());
                prms.Position.y = float.Parse(jsonData["params"]["position"]["y"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// An UnFollow act takes only the shared fields, so any act-specific keys in "params" are
    /// ignored.
    /// </summary>
    private UnfollowParameters parseUnfollow(JsonData jsonData)
    {
        var prms = new UnfollowParameters();
        prms.act = Acts.UnFollowAct;
        ParseDefaultParameters(prms, jsonData);

        return prms;
    }
    /// <summary>
    /// Fade and UnFade read the same single optional key, "time", as a float.
    /// </summary>
    private FadeParameteres parseFade(JsonData jsonData)
    {
        var prms = new FadeParameteres();
        prms.act = Acts.FadeAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("time"))
            {
                prms.Time = float.Parse(jsonData["params"]["time"].ToString());
            }
        }
        return prms;
    }
    /// <summary>
    /// Mirrors parseFade. Without a "time" key, Time keeps its default value.
    /// </summary>
    private UnFadeParameteres parseUnFade(JsonData jsonData)
    {
        var prms = new UnFadeParameteres();
        prms.act = Acts.UnFadeAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("time"))
            {
                prms.Time = float.Parse(jsonData["params"]["time"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// Reads an optional duration, start and end positions, and a grid slot index for the hand
    /// pointer.
    /// </summary>
    private HandParameters parseHand(JsonData jsonData)
    {
        var prms = new HandParameters();
        prms.act = Acts.HandAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("time"))
            {
                prms.Time = float.Parse(jsonData["params"]["time"].ToString());
            }

            // Each position object must contain all three of x, y and z. If one is missing or
            // cannot be parsed, the whole action fails.
            if (jsonData["params"].Keys.Contains("fromPosition"))
            {
                prms.FromPosition = new UnityEngine.Vector3(float.Parse(jsonData["params"]["fromPosition"]["x"].ToString()), float.Parse(jsonData["params"]["fromPosition"]["y"].ToString()), float.Parse(jsonData["params"]["fromPosition"]["z"].ToString()));
            }

            if (jsonData["params"].Keys.Contains("toPosition"))
            {
                prms.ToPosition = new UnityEngine.Vector3(float.Parse(jsonData["params"]["toPosition"]["x"].ToString()), float.Parse(jsonData["params"]["toPosition"]["y"].ToString()), float.Parse(jsonData["params"]["toPosition"]["z"].ToString()));
            }

            // The JSON key "order" fills ItemOrderInGrid. It is separate from the order field that
            // parseAction sets from the array index.
            if (jsonData["params"].Keys.Contains("order"))
            {
                prms.ItemOrderInGrid = int.Parse(jsonData["params"]["order"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// Builds a drag action. It reads the window type and window-block flag from params, then the
    /// shared fields, then the rewind and target and source names.
    /// </summary>
    private DragParameters parseDrag(JsonData jsonData)
    {
        var prms = new DragParameters();
        prms.act = Acts.DragAct;
        // The window type is string.Empty and the block flag is false when their keys are absent.
        prms.WinType = parseWinType(jsonData);
        prms.WinBlock = parseWinBlock(jsonData);

        ParseDefaultParameters(prms, jsonData);
        if (jsonData.Keys.Contains("params"))
        {
            // bool.Parse accepts "True" or "False" in any letter case, which is what LitJson's
            // ToString produces for JSON true and false. A string value such as "yes" throws.
            if (jsonData["params"].Keys.Contains("rewind"))
            {
                prms.rewind = bool.Parse(jsonData["params"]["rewind"].ToString());
                // rewindNum is read only when a "rewind" key exists, whatever its value. A
                // rewindNum given on its own is ignored.
                if (jsonData["params"].Keys.Contains("rewindNum"))
                {
                    prms.rewindNum = int.Parse(jsonData["params"]["rewindNum"].ToString());
                }
            }
            if (jsonData["params"].Keys.Contains("targetBlock"))
            {
                prms.targetBlock = jsonData["params"]["targetBlock"].ToString();
            }
            if (jsonData["params"].Keys.Contains("fromTarget"))
            {
                prms.fromTargetName = jsonData["params"]["fromTarget"].ToString();
            }
            if (jsonData["params"].Keys.Contains("fromCollider"))
            {
                prms.fromColliderName = jsonData["params"]["fromCollider"].ToString();
            }
        }
        return prms;
    }

    /// <summary>
    /// An UnblockInterface act takes only the shared fields.
    /// </summary>
    private UnblockInterfaceParameters parseUnblockInterface(JsonData jsonData)
    {
        var prms = new UnblockInterfaceParameters();
        prms.act = Acts.UnblockInterfaceAct;
        ParseDefaultParameters(prms, jsonData);

        return prms;
    }

    /// <summary>
    /// Reads an optional speech-bubble offset, a display time, a locale string and whether skipping
    /// is allowed.
    /// </summary>
    private SayParameters parseSay(JsonData jsonData)
    {
        var prms = new SayParameters();
        prms.act = Acts.SayAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            // The offset needs x, y and z. It is stored as PivotOffset.
            if (jsonData["params"].Keys.Contains("offset"))
            {
                prms.PivotOffset = new Vector3(
                    float.Parse(jsonData["params"]["offset"]["x"].ToString()),
                    float.Parse(jsonData["params"]["offset"]["y"].ToString()),
                    float.Parse(jsonData["params"]["offset"]["z"].ToString()));
            }
            if (jsonData["params"].Keys.Contains("time"))
            {
                prms.Time = float.Parse(jsonData["params"]["time"].ToString());
            }
            if (jsonData["params"].Keys.Contains("locale"))
            {
                prms.Locale = jsonData["params"]["locale"].ToString();
            }
            // The JSON key "skip" fills skipEnabled.
            if (jsonData["params"].Keys.Contains("skip"))
            {
                prms.skipEnabled = bool.Parse(jsonData["params"]["skip"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// Reads a move destination. Only x and y come from JSON.
    /// </summary>
    private MoveParameters parseMove(JsonData jsonData)
    {
        var prms = new MoveParameters();
        prms.act = Acts.MoveAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("position"))
            {
                // The z component of the destination is always 0, whatever the JSON contains.
                prms.Destination = new UnityEngine.Vector3(
                    float.Parse(jsonData["params"]["position"]["x"].ToString()),
                    float.Parse(jsonData["params"]["position"]["y"].ToString()),
                    0);
            }
        }
        return prms;
    }

    /// <summary>
    /// Reads an optional rotation, a 2D position and a save flag for the object to create.
    /// </summary>
    private InstantiateParameters parseInstantiate(JsonData jsonData)
    {
        var prms = new InstantiateParameters();
        prms.act = Acts.InstantiateAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("rotation"))
            {
                // The rotation value must be an integer string. A fractional value such as 45.5
                // makes int.Parse throw. A value of 90 gives a 90-degree rotation around the X
                // axis only.
                prms.Rotation = UnityEngine.Quaternion.Euler(int.Parse(jsonData["params"]["rotation"].ToString()), 0, 0);
            }

            if (jsonData["params"].Keys.Contains("position"))
            {
                // As in parseMove, z is fixed at 0 and only x and y are read.
                prms.Position = new UnityEngine.Vector3(float.Parse(jsonData["params"]["position"]["x"].ToString()), float.Parse(jsonData["params"]["position"]["y"].ToString()), 0);
            }
            if (jsonData["params"].Keys.Contains("needSave"))
            {
                prms.NeedSave = bool.Parse(jsonData["params"]["needSave"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// A Follow act takes only the shared fields from ParseDefaultParameters.
    /// </summary>
    private FollowParameters parseFollow(JsonData jsonData)
    {
        var prms = new FollowParameters();
        prms.act = Acts.FollowAct;
        ParseDefaultParameters(prms, jsonData);

        return prms;
    }

    /// <summary>
    /// Reads an optional focus duration and a full 3D focus position that needs x, y and z.
    /// </summary>
    private FocusParameters parseFocus(JsonData jsonData)
    {
        var prms = new FocusParameters();
        prms.act = Acts.FocusAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("time"))
            {
                prms.Time = float.Parse(jsonData["params"]["time"].ToString());
            }
            if (jsonData["params"].Keys.Contains("position"))
            {
                prms.Position = new UnityEngine.Vector3(
                    float.Parse(jsonData["params"]["position"]["x"].ToString()),
                    float.Parse(jsonData["params"]["position"]["y"].ToString()),
                    float.Parse(jsonData["params"]["position"]["z"].ToString())
                );
            }
        }
        return prms;
    }

    /// <summary>
    /// A Destroy act takes only the shared fields, so the object to destroy comes from "target".
    /// </summary>
    private DestroyParameters parseDestroy(JsonData jsonData)
    {
        var prms = new DestroyParameters();
        prms.act = Acts.DestroyAct;
        ParseDefaultParameters(prms, jsonData);

        return prms;
    }

    /// <summary>
    /// Builds a click action. It reads the window type and block flag, then the shared fields, then
    /// an optional grid slot and target block name.
    /// </summary>
    private ClickParameters parseClick(JsonData jsonData)
    {
        var prms = new ClickParameters();
        prms.act = Acts.ClickAct;
        prms.WinType = parseWinType(jsonData);
        prms.WinBlock = parseWinBlock(jsonData);

        ParseDefaultParameters(prms, jsonData);

        // This runs after ParseDefaultParameters, because it depends on Name having been set from
        // a string "target". It logs the raw JSON of any click whose target is exactly
        // "SpeedUpButton".
        if (prms.Name == "SpeedUpButton")
        {
            Debug.Log(jsonData.ToString());
        }

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("order"))
            {
                prms.ItemOrderInGrid = int.Parse(jsonData["params"]["order"].ToString());
            }

            if (jsonData["params"].Keys.Contains("targetBlock"))
            {
                prms.targetBlock = jsonData["params"]["targetBlock"].ToString();
            }
        }
        return prms;
    }

    /// <summary>
    /// Like parseClick, but it reads no targetBlock. Its only act-specific key is "order".
    /// </summary>
    private SceneClickParameters parseSceneClick(JsonData jsonData)
    {
        var prms = new SceneClickParameters();
        prms.act = Acts.SceneClickAct;
        prms.WinType = parseWinType(jsonData);
        prms.WinBlock = parseWinBlock(jsonData);

        ParseDefaultParameters(prms, jsonData);

        if (prms.Name == "SpeedUpButton")
        {
            Debug.Log(jsonData.ToString());
        }

        // The combined condition checks "params" before indexing into it, so a replica without
        // params never throws here.
        if (jsonData.Keys.Contains("params") &&
            jsonData["params"].Keys.Contains("order"))
        {
            prms.ItemOrderInGrid = int.Parse(jsonData["params"]["order"].ToString());
        }
        return prms;
    }

    /// <summary>
    /// Maps the optional "state" and "lockMode" strings onto their enums.
    /// </summary>
    private ChangeInterfaceStateParameters parseChangeInterfaceState(JsonData jsonData)
    {
        var prms = new ChangeInterfaceStateParameters();
        prms.act = Acts.ChangeInterfaceStateAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("state"))
            {
                // State names are case-sensitive. An unlisted name such as "full" matches no case
                // and leaves State at its initial value.
                switch (jsonData["params"]["state"].ToString())
                {
                    case "Full":
                        prms.State = InterfaceState.Full;
                        break;
                    case "AllTop":
                        prms.State = InterfaceState.AllTop;
                        break;
                    case "TopLeftOnly":
                        prms.State = InterfaceState.TopLeftOnly;
                        break;
                    case "TopLeftAndRight":
                        prms.State = InterfaceState.TopLeftAndRight;
                        break;
                    case "None":
                        prms.State = InterfaceState.None;
                        break;
                }
            }
            // Unlike state, any unrecognised lockMode string gives LockSwitchingMode.None.
            if (jsonData["params"].Keys.Contains("lockMode"))
            {
                switch (jsonData["params"]["lockMode"].ToString())
                {
                    case "Lock":
                        prms.LockMode = LockSwitchingMode.Lock;
                        break;
                    case "Unlock":
                        prms.LockMode = LockSwitchingMode.Unlock;
                        break;
                    default:
                        prms.LockMode = LockSwitchingMode.None;
                        break;
                }
            }
        }
        return prms;
    }

    /// <summary>
    /// Same logic as the body of getTest. The cameraOn flag is read only when "params" contains it.
    /// </summary>
    private BlockInterfaceParameters parseBlockInterface(JsonData jsonData)
    {
        var prms = new BlockInterfaceParameters();
        prms.act = Acts.BlockInterfaceAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("cameraOn"))
            {
                prms.cameraOn = bool.Parse(jsonData["params"]["cameraOn"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// A UIHighlight act takes only the shared fields.
    /// </summary>
    private UIHighlightParameters parseUIHighlight(JsonData jsonData)
    {
        var prms = new UIHighlightParameters();
        prms.act = Acts.UIHighlightAct;
        ParseDefaultParameters(prms, jsonData);

        return prms;
    }

    /// <summary>
    /// Reads the tween kind, a scalar target, a vector target and a duration. Every key is
    /// optional, so a tween may have both ToValue and ToVector3 set.
    /// </summary>
    private TweenParameters parseTween(JsonData jsonData)
    {
        var prms = new TweenParameters();
        prms.act = Acts.Tween;
        ParseDefaultParameters(prms, jsonData);
        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("tweenType"))
            {
                // Only "Alpha", "Position" and "Scale" are recognised, with exact case.
                switch (jsonData["params"]["tweenType"].ToString())
                {
                    case "Alpha":
                        prms.TweenTypeName = TweenParameters.TweenType.Alpha;
                        break;
                    case "Position":
                        prms.TweenTypeName = TweenParameters.TweenType.Position;
                        break;
                    case "Scale":
                        prms.TweenTypeName = TweenParameters.TweenType.Scale;
                        break;
                    // Any other tweenType string gives TweenType.NaN. If the key is absent,
                    // TweenTypeName keeps its initial value instead.
                    default:
                        prms.TweenTypeName = TweenParameters.TweenType.NaN;
                        break;
                }
            }

            if (jsonData["params"].Keys.Contains("toValue"))
            {
                prms.ToValue = float.Parse(jsonData["params"]["toValue"].ToString());
            }

            if (jsonData["params"].Keys.Contains("toVector"))
            {
                prms.ToVector3 = new UnityEngine.Vector3(
                      float.Parse(jsonData["params"]["toVector"]["x"].ToString()),
                      float.Parse(jsonData["params"]["toVector"]["y"].ToString()),
                      float.Parse(jsonData["params"]["toVector"]["z"].ToString())
                    );
            }

            if (jsonData["params"].Keys.Contains("time"))
            {
                prms.Time = float.Parse(jsonData["params"]["time"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// Reads only an optional float duration besides the shared fields.
    /// </summary>
    private MarkParameters parseMarkAct(JsonData jsonData)
    {
        var prms = new MarkParameters();
        prms.act = Acts.MarkAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params") && jsonData["params"].Keys.Contains("time"))
        {
            prms.Time = float.Parse(jsonData["params"]["time"].ToString());
        }
        return prms;
    }

    /// <summary>
    /// Reads a destination tile, a teleport flag, the face and back animation trigger names, and
    /// the final facing direction for a walk.
    /// </summary>
    private WalkParameteres parseWalkTo(JsonData jsonData)
    {
        var prms = new WalkParameteres();
        prms.act = Acts.WalkTo;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("coords"))
            {
                // The destination is a 2D tile coordinate, with x and y both required.
                prms.MoveToTile = new UnityEngine.Vector2(
                    float.Parse(jsonData["params"]["coords"]["x"].ToString()),
                    float.Parse(jsonData["params"]["coords"]["y"].ToString()));
            }

            if (jsonData["params"].Keys.Contains("teleport"))
            {
                prms.Teleport = bool.Parse(jsonData["params"]["teleport"].ToString());
            }

            // An "anim" object must contain both "face" and "back". Each is read with GetString,
            // so each must be a JSON string.
            if (jsonData["params"].Keys.Contains("anim"))
            {
                prms.FaceAnimTriggerName = jsonData["params"]["anim"]["face"].GetString();
            }
            // This is the same key test as above and reads the back trigger name from the same
            // "anim" object.
            if (jsonData["params"].Keys.Contains("anim"))
            {
                prms.BackAnimTriggerName = jsonData["params"]["anim"]["back"].GetString();
            }

            if (jsonData["params"].Keys.Contains("finishDir"))
            {
                // finishDir is read with GetString, so it must be a JSON string. The comparison is
                // case-sensitive, so "Left" does not match "left".
                switch (jsonData["params"]["finishDir"].GetString())
                {
                    case "left":
                        prms.FinishDir = FinishDirection.Left;
                        break;
                    case "right":
                        prms.FinishDir = FinishDirection.Right;
                        break;
                    // "default" and every unlisted value, including "Left", give
                    // FinishDirection.Default.
                    case "default":
                    default:
                        prms.FinishDir = FinishDirection.Default;
                        break;
                }

            }
        }
        return prms;
    }

    /// <summary>
    /// Reads only an optional float duration besides the shared fields.
    /// </summary>
    private HighlightParameters parseHighLight(JsonData jsonData)
    {
        var prms = new HighlightParameters();
        prms.act = Acts.Highlight;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params") && jsonData["params"].Keys.Contains("time"))
        {
            prms.Time = float.Parse(jsonData["params"]["time"].ToString());
        }
        return prms;
    }

    /// <summary>
    /// The JSON key "name" fills AnimationName. Without it, AnimationName keeps its default value.
    /// </summary>
    private UseAnimationParameters parseUseAnimation(JsonData jsonData)
    {
        var prms = new UseAnimationParameters();
        prms.act = Acts.UseAnimationAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params") && jsonData["params"].Keys.Contains("name"))
        {
            prms.AnimationName = jsonData["params"]["name"].ToString();
        }

        return prms;
    }

    /// <summary>
    /// Builds a map from material sid to count. When "params" is present, "materials" is required.
    /// </summary>
    private GetMaterialsParameters parseGetMaterials(JsonData jsonData)
    {
        var prms = new GetMaterialsParameters();
        prms.act = Acts.GetMaterialsAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("materials"))
            {
                var materialsData = jsonData["params"]["materials"];
                var materials = new DictInt_Int();
                // The member keys under "materials" are only used to reach each entry. For
                // example, {"a":{"sid":5,"count":3},"b":{"sid":7}} produces 5→3 and 7→0.
                foreach (var materialKey in materialsData.Keys)
                {
                    var materialData = materialsData[materialKey];
                    var count = 0;
                    // Every material entry must have a sid. One entry without it fails the whole
                    // action.
                    if (!materialData.Keys.Contains("sid"))
                    {
                        throw new Exception("no field sid exist!");
                    }
                    // A missing count leaves it at 0.
                    if (materialData.Keys.Contains("count"))
                    {
                        count = int.Parse(materialData["count"].ToString());
                    }
                    var sid = int.Parse(materialData["sid"].ToString());
                    // Entries are added in the order LitJson returns the keys of "materials".
                    materials.Add(sid, count);
                }
                prms.Materials = materials;
            }
            else
            {
                // This is thrown only when "params" exists without "materials". A GetMaterials
                // replica with no "params" at all returns with Materials unset.
                throw new Exception("no field materials exist in params!");
            }
        }
        return prms;
    }

    /// <summary>
    /// Reads an optional particle name and a full 3D position that needs x, y and z.
    /// </summary>
    private ParticleParameters parseParticle(JsonData jsonData)
    {
        var prms = new ParticleParameters();
        prms.act = Acts.ParticleAct;
        ParseDefaultParameters(prms, jsonData);
        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("name"))
            {
                prms.ParticleName = jsonData["params"]["name"].ToString();
            }
            if (jsonData["params"].Keys.Contains("position"))
            {
                prms.Position = new UnityEngine.Vector3(
                    float.Parse(jsonData["params"]["position"]["x"].ToString()),
                    float.Parse(jsonData["params"]["position"]["y"].ToString()),
                    float.Parse(jsonData["params"]["position"]["z"].ToString())
                    );
            }
        }
        return prms;
    }

    /// <summary>
    /// Reads the optional includeInactive flag.
    /// </summary>
    private BlockTargetParameters parseBlockTarget(JsonData jsonData)
    {
        var prms = new BlockTargetParameters();
        prms.act = Acts.BlockTargetAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("includeInactive"))
            {
                prms.includeInactive = bool.Parse(jsonData["params"]["includeInactive"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// Same shape as parseBlockTarget. includeInactive keeps its default value when absent.
    /// </summary>
    private UnblockTargetParameters parseUnblockTarget(JsonData jsonData)
    {
        var prms = new UnblockTargetParameters();
        prms.act = Acts.UnblockTargetAct;
        ParseDefaultParameters(prms, jsonData);

        if (jsonData.Keys.Contains("params"))
        {
            if (jsonData["params"].Keys.Contains("includeInactive"))
            {
                prms.includeInactive = bool.Parse(jsonData["params"]["includeInactive"].ToString());
            }
        }
        return prms;
    }

    /// <summary>
    /// Fills the fields that every action shares: the target, the timing and flag options from
    /// "params", and the finish type. Each per-act parser calls it after setting act, and some
    /// per-act parsers later read fields that it sets, such as Name.
    /// </summary>
    private void ParseDefaultParameters(BaseParameters parameters, JsonData jsonData)
    {
        // A target is either an object with numeric sid and id, or any other value, which is
        // stored as its string form in Name. Without "target", none of SID, ID or Name is set
        // here.
        if (jsonData.Keys.Contains("target"))
        {
            if (jsonData["target"].IsObject)
            {
                // An object target must contain both "sid" and "id". Both are parsed with
                // int.Parse, so a value such as 3.0 throws.
                parameters.SID = int.Parse(jsonData["target"]["sid"].ToString());
                parameters.ID = int.Parse(jsonData["target"]["id"].ToString());
            }
            else
            {
                // Non-object targets include strings and numbers. A target of 12 therefore becomes
                // the Name "12" rather than an SID.
                parameters.Name = jsonData["target"].ToString();
            }
        }

        if (jsonData.Keys.Contains("params"))
        {
            var jsonDataParams = jsonData["params"];

            // expireTime, expireSkipNum and qid must be integer strings. delayStartTime and
            // timerTime below are parsed as floats.
            if (jsonDataParams.Keys.Contains("expireTime"))
            {
                parameters.expireTime = int.Parse(jsonData["params"]["expireTime"].ToString());
            }
            if (jsonDataParams.Keys.Contains("expireSkipNum"))
            {
                parameters.expireSkipNum = int.Parse(jsonData["params"]["expireSkipNum"].ToString());
            }
            if (jsonDataParams.Keys.Contains("winClose"))
            {
                parameters.closeWindow = bool.Parse(jsonData["params"]["winClose"].ToString());
            }
            if (jsonDataParams.Keys.Contains("tutComplete"))
            {
                parameters.tutorialComplete = bool.Parse(jsonData["params"]["tutComplete"].ToString());
            }
            if (jsonDataParams.Keys.Contains("cloudsOn"))
            {
                parameters.cloudsEnabled = bool.Parse(jsonData["params"]["cloudsOn"].ToString());
            }
            if (jsonDataParams.Keys.Contains("bigHand"))
            {
                parameters.increasedHand = bool.Parse(jsonData["params"]["bigHand"].ToString());
            }
            if (jsonDataParams.Keys.Contains("delayStartTime"))
            {
                // float.Parse without a culture argument uses the current culture's number format.
                parameters.DelayStartTime = float.Parse(jsonData["params"]["delayStartTime"].ToString());
            }
            if (jsonDataParams.Keys.Contains("timerTime"))
            {
                parameters.TimerTime = float.Parse(jsonData["params"]["timerTime"].ToString());
            }
            if (jsonDataParams.Keys.Contains("qid"))
            {
                parameters.QID = int.Parse(jsonData["params"]["qid"].ToString());
            }
            if (jsonDataParams.Keys.Contains("waitNext"))
            {
                parameters.waitForNextActComplete = bool.Parse(jsonData["params"]["waitNext"].ToString());
            }
        }

        // Every action always leaves this method with a FinishType set.
        if (jsonData.Keys.Contains("finish"))
        {
            switch (jsonData["finish"].ToString())
            {
                case "Paralel":
                    parameters.FinishType = FinishTypes.Paralel;
                    break;
                case "Sequence":
                    parameters.FinishType = FinishTypes.Sequence;
                    break;
                case "ParalelTimer":
                    parameters.FinishType = FinishTypes.ParalelTimer;
                    break;
                case "SequenceTimer":
                    parameters.FinishType = FinishTypes.SequenceTimer;
                    break;
                // Only the exact spellings "Paralel", "Sequence", "ParalelTimer" and
                // "SequenceTimer" are recognised. Any other string, such as "Parallel", falls back
                // to Sequence.
                default:
                    parameters.FinishType = FinishTypes.Sequence;
                    break;
            }
        }
        else
        {
            // A replica with no "finish" key runs as Sequence.
            parameters.FinishType = FinishTypes.Sequence;
        }
    }
    /// <summary>
    /// Returns params.winType as a string, or string.Empty when either "params" or "winType" is
    /// missing.
    /// </summary>
    private string parseWinType(JsonData jsonData)
    {
        string result = string.Empty;
        if (jsonData.Keys.Contains("params") &&
            jsonData["params"].Keys.Contains("winType"))
        {
            result = jsonData["params"]["winType"].ToString();
        }
        return result;
    }

    /// <summary>
    /// Returns params.winBlock parsed as a bool, or false when it is absent.
    /// </summary>
    private bool parseWinBlock(JsonData jsonData)
    {
        bool result = false;
        if (jsonData.Keys.Contains("params") &&
            jsonData["params"].Keys.Contains("winBlock"))
        {
            // A present but non-boolean value, such as "1", makes bool.Parse throw and fails the
            // whole action.
            result = bool.Parse(jsonData["params"]["winBlock"].ToString());
        }
        return result;
    }
}
