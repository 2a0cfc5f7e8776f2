/*
 * Tree element for a methods row. Its Parent hides the base one with a MethodElement view, which
 * is null when the base parent is not a MethodElement.
 */
using UnityEngine;

public class MethodElement : BaseTreeElement
{
    public MethodElement(MethodElement parent, string name, bool isExpanded):base(parent, name, isExpanded) { }
    public new MethodElement Parent
    {
        get
        {
            return base.Parent as MethodElement;
        }
        set
        {
            base.Parent = value;
        }
    }
}
