/*
 * Base panel whose empty virtual Update lets subclasses add per-frame logic.
 */
using UnityEngine;

namespace Shared.UI
{
    public class DialogPanel : MonoBehaviour
    {
        protected virtual void Update()
        {
        }

    }
}
