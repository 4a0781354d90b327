/*
 * Defines an inspector attribute that records which source members control a field's display and
 * how the field is disabled. Each constructor overload forwards to Init. Arguments left out
 * default to Hidden, nested true and level 0. The trailing params are read as (name, bool) pairs
 * and turned into ConditionalStruct entries. If that list is malformed, a warning is logged and
 * ConditionalSources is left null.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pairs one source name with its disable flag; ParseParamsToConditionalStruct builds one of these
/// for each pair of params.
/// </summary>
public struct ConditionalStruct
{
    public string ConditionalSource;
    public bool DisableInspector;

    public ConditionalStruct(string conditionalSource, bool disableInspector)
    {
        this.ConditionalSource = conditionalSource;
        this.DisableInspector = disableInspector;
    }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class ConditionalInInspectorAttribute : PropertyAttribute
{
    public ConditionalInInspectorAttribute(params object[] conditionalSources)
    {
        Init(ConditionalAttributeDisableType.Hidden, true, 0, conditionalSources);
    }

    public ConditionalInInspectorAttribute(bool nested, params object[] conditionalSources)
    {
        Init(ConditionalAttributeDisableType.Hidden, nested, 0, conditionalSources);
    }

    public ConditionalInInspectorAttribute(int nestedLevel, params object[] conditionalSources)
    {
        Init(ConditionalAttributeDisableType.Hidden, true, nestedLevel, conditionalSources);
    }

    public ConditionalInInspectorAttribute(bool nested, int nestedLevel, params object[] conditionalSources)
    {
        Init(ConditionalAttributeDisableType.Hidden, nested, nestedLevel, conditionalSources);
    }

    public ConditionalInInspectorAttribute(ConditionalAttributeDisableType disableType, params object[] conditionalSources)
    {
        Init(disableType, true, 0, conditionalSources);
    }

    public ConditionalInInspectorAttribute(ConditionalAttributeDisableType disableType, bool nested, params object[] conditionalSources)
    {
        Init(disableType, nested, 0, conditionalSources);
    }

    public ConditionalInInspectorAttribute(ConditionalAttributeDisableType disableType, int nestedLevel, params object[] conditionalSources)
    {
        Init(disableType, true, nestedLevel, conditionalSources);
    }

    public ConditionalInInspectorAttribute(ConditionalAttributeDisableType disableType, bool nested, int nestedLevel, params object[] conditionalSources)
    {
        Init(disableType, nested, nestedLevel, conditionalSources);
    }

    public ConditionalAttributeDisableType DisableType;
    public bool Nested;
    public int NestedLevel;
    /// <summary>
    /// Stays null after a malformed params list, so anything that reads it must handle null.
    /// </summary>
    public ConditionalStruct[] ConditionalSources { get; set; }

    void Init(ConditionalAttributeDisableType disableType, bool nested, int nestedLevel, params object[] conditionalSources)
    {
        DisableType = disableType;
        Nested = nested;
        NestedLevel = nestedLevel;
        ConditionalSources = ParseParamsToConditionalStruct(conditionalSources);
    }

    /// <summary>
    /// With no params the array is empty, and the result is an empty array rather than null.
    /// </summary>
    private ConditionalStruct[] ParseParamsToConditionalStruct(object[] ConditionalSources)
    {
        ConditionalStruct[] r;
        try {
            // Dividing the index by 2 groups neighbouring items. For example, ("A", true, "B",
            // false) forms groups {0,1} and {2,3}, giving ("A", true) and ("B", false). If a
            // trailing group holds only a string, First and Last are the same item, so the bool
            // cast throws and the catch below runs.
            r = ConditionalSources.Select((x, idx) => new { x, idx }).GroupBy(g => g.idx / 2).
                Select(g => new ConditionalStruct(g.First().x.ToString(), (bool)g.Last().x)).ToArray();
        } catch (Exception ex) {
            Debug.LogWarning("conditionalSources wrong parameter! Message: " + ex.Message);
            return null;
        }
        return r;
    }
}
