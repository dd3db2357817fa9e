using UnityEngine;

/// <summary>
/// Marks a string field as a path to a transform under the object (inspector only).
/// </summary>
public class TransformPathAttribute : PropertyAttribute
{
}
