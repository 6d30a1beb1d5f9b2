/*
 * A link that lets a single move through. Once it has been passed it reports closed in both
 * directions, fades its mesh out and deactivates its object. In the editor it draws crossed marks
 * along the link.
 */
using UnityEngine;
using System.Collections;

public class LinkOneMove : LinkTypeObject
{
    //variables
    private bool _isOpen = true;


    //properties
    public override LinkType linkType
    {
        get { return LinkType.OneMove; }
    }

    //methods
    public override bool IsOpen(bool fromLinkA)
    {
        // The direction argument is ignored, so one flag answers for both ends.
        return _isOpen;//если линк проехал, вернуть закрыт
    }

    public override void AfterMoveTrhough()
    {
        base.AfterMoveTrhough();

        _isOpen = false;

        //запуск анимации исчезновения
        if (gameObject.activeInHierarchy)
        {
            // Unity cannot start a coroutine on an inactive object, so a hidden link just closes
            // without fading.
            StartCoroutine(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(0.2f);

        float alfa = 1;
        // After a 0.2 s pause, alpha steps 1, 0.8, 0.6, 0.4, 0.2 and then to near zero, 0.04 s
        // apart, before the object is switched off.
        while (alfa >= 0)
        {
            var color = meshRenderer.material.color;
            color.a = alfa;
            meshRenderer.material.color = color;
            yield return new WaitForSeconds(0.04f);
            alfa -= 0.2f;
        }
        gameObject.SetActive(false);
    }

    //gizmos
    protected override Color GetGizmosBaseColor()
    {
        return new Color(1, 1, 0, 1);
    }

    protected override void DrawGizmosOfLinkType()
    {
        if (linkObject == null || linkObject.cellA == null || linkObject.cellB == null)
        {
            return;
        }

        Vector3 synapseVector = linkObject.cellB.transform.position - linkObject.cellA.transform.position;
        Vector3 linkCenter = linkObject.cellA.transform.position + (synapseVector * 0.5f);

        System.Action<Vector3> drawArrow = (arrowCenter) =>
        {
            // Two 0.12-long lines cross at the point, at 135° and 225° from the link direction
            // rotated about z, forming an X.
            Vector3 directionVector = Quaternion.Euler(0, 0, 45 + 90) * synapseVector.normalized * 0.06f;
            Gizmos.DrawLine(arrowCenter - directionVector, arrowCenter + directionVector);
            directionVector = Quaternion.Euler(0, 0, 45 + 180) * synapseVector.normalized * 0.06f;
            Gizmos.DrawLine(arrowCenter - directionVector, arrowCenter + directionVector);
        };
        Gizmos.color = new Color(1, 1, 0, 0.7f);
        // Four marks sit 0.14 and 0.28 either side of the link's midpoint.
        drawArrow(linkCenter + (synapseVector.normalized * 0.14f * 2));
        drawArrow(linkCenter - (synapseVector.normalized * 0.14f * 2));
        drawArrow(linkCenter + (synapseVector.normalized * 0.14f));
        drawArrow(linkCenter - (synapseVector.normalized * 0.14f));
    }
}
