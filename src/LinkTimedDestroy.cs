/*
 * A link that stays open after a move goes through it and closes five seconds later, with no
 * visual change, whatever the direction.
 */
using UnityEngine;
using System.Collections;

public class LinkTimedDestroy : LinkTypeObject
{
    //variables
    private bool _isOpen = true;


    //roperties
    public override LinkType linkType
    {
        get { return LinkType.TimedDestroy; }
    }

    //methods
    public override bool IsOpen(bool fromLinkA)
    {
        return _isOpen;//если линк проехал, вернуть закрыт
    }

    public override void AfterMoveTrhough()
    {
        base.AfterMoveTrhough();

        // Each pass starts its own timer, so the first pass decides when the link closes.
        StartCoroutine(DelayedOff());
    }

    IEnumerator DelayedOff()
    {
        yield return new WaitForSeconds(5);
        _isOpen = false;
    }

    //gizmos
    protected override Color GetGizmosBaseColor()
    {
        return new Color(1, 0.4f, 0.4f, 1);
    }
}
