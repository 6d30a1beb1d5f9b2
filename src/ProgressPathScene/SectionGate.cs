/*
 * Marks the entry to a section on the path and shows its star progress and lock visuals through
 * child components. LevelsProgressPath assigns the section data and moves the gate onto the link
 * that leads into the section's first level. SectionInfo toggles its lock state. In the editor
 * outside play mode, it keeps the object named after its section number.
 */
using UnityEngine;

namespace ProgressPathScene
{
    /// <summary>
    /// Lets Update run in the editor, where it renames the object while the scene is being
    /// designed.
    /// </summary>
    [ExecuteInEditMode]
    public class SectionGate : MonoBehaviour
    {
        private SectionGateLock _sectionGateLock;
        private SectionGateStars _sectionGateStars;
        private LevelLink _levelLink;

        public int sectionNumber = 1;

        protected void Awake()
        {
            _sectionGateLock = transform.GetComponentInChildren<SectionGateLock>();
            _sectionGateStars = transform.GetComponentInChildren<SectionGateStars>();
        }

        protected void Update()
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                CheckLevelItemDesignProps();
            }
        }

        void CheckLevelItemDesignProps()
        {
            // Example: section 7 gives "SectionGate_007".
            var goName = "SectionGate_" + sectionNumber.ToString("000");
            if (transform.name != goName)
            {
                transform.name = goName;
            }
        }

        internal void SetLevelLinkAttached(LevelLink levelLink)
        {
            _levelLink = levelLink;
            Vector2 sectionGatePoint;
            // The gate moves to the point the link reports. The conversion from Vector2 sets z to
            // 0.
            _levelLink.GetSynapseVector(out sectionGatePoint);
            transform.position = (Vector3) sectionGatePoint;
        }

        internal void UpdateSectionProperties()
        {
            UpdateSectionProperties(progressPathDataSection);
        }

        public void UpdateSectionProperties(ProgressPathSection aProgressPathDataSection)
        {
            // Reuses the child found in Awake. If that reference is null, the child lookup runs
            // again here.
            var sectionGateStars = _sectionGateStars ?? (_sectionGateStars = transform.GetComponentInChildren<SectionGateStars>());
            if (sectionGateStars != null)
            {
                sectionGateStars.UpdateSectionProperties(aProgressPathDataSection);
            }
        }

        public ProgressPathSection progressPathDataSection
        {
            get;
            private set;
        }

        public void AssignProgressPathData(ProgressPathSection aProgressPathDataSection)
        {
            progressPathDataSection = aProgressPathDataSection;
            UpdateSectionProperties(progressPathDataSection);
        }

        /// <summary>
        /// Locked shows both the star counter and the lock sprites, and unlocked hides both.
        /// </summary>
        public void SetLockStatus(bool locked)
        {
            var sectionGateStars = _sectionGateStars ?? (_sectionGateStars = transform.GetComponentInChildren<SectionGateStars>());
            if (sectionGateStars != null)
            {
                sectionGateStars.SetLockStatus(locked);
            }
            var sectionGateLock = _sectionGateLock ?? (_sectionGateLock = transform.GetComponentInChildren<SectionGateLock>());
            if (sectionGateLock != null)
            {
                sectionGateLock.SetLockStatus(locked);
            }
        }
    }
}
