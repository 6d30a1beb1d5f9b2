/*
 * Groups one section's level items and gate and applies the section's lock state to them.
 * LevelsProgressPath assigns the section data, which refreshes the name and star children. It then
 * adds the levels and the gate, sets isLocked and calls InitVisibility. DoSystemUnlockAnimation
 * clears the lock later. In the editor outside play mode, the object is renamed after its section
 * number.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProgressPathScene
{
    [ExecuteInEditMode]
    public class SectionInfo : MonoBehaviour
    {
        /// <summary>
        /// AssignLevelItem fills this with regular and bonus levels alike, and it is never cleared.
        /// </summary>
        private readonly List<LevelItem> _levels = new List<LevelItem>();
        internal SectionGate sectionGate;

        private SectionInfoName _sectionInfoName;
        private SectionInfoStars _sectionInfoStars;
        /// <summary>
        /// Set from outside before InitVisibility. Changing it alone updates nothing on screen.
        /// </summary>
        public bool isLocked = false;

        public int sectionNumber = 1;

        protected void Awake()
        {
            _sectionInfoName = transform.GetComponentInChildren<SectionInfoName>();
            _sectionInfoStars = transform.GetComponentInChildren<SectionInfoStars>();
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
            // Example: section 3 gives "SectionInfo_003".
            var goName = "SectionInfo_" + sectionNumber.ToString("000");
            if (transform.name != goName)
            {
                transform.name = goName;
            }
        }

        internal void UpdateSectionProperties()
        {
            UpdateSectionProperties(progressPathDataSection);
        }

        public void UpdateSectionProperties(ProgressPathSection aProgressPathDataSection)
        {
            var sectionInfoName = _sectionInfoName ?? (_sectionInfoName = transform.GetComponentInChildren<SectionInfoName>());
            if (sectionInfoName != null)
            {
                sectionInfoName.UpdateSectionProperties(aProgressPathDataSection);
            }

            var sectionInfoStars = _sectionInfoStars ?? (_sectionInfoStars = transform.GetComponentInChildren<SectionInfoStars>());
            if (sectionInfoStars != null)
            {
                sectionInfoStars.UpdateSectionProperties(aProgressPathDataSection);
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

        public void AssignLevelItem(LevelItem levelItem)
        {
            _levels.Add(levelItem);
        }

        public void AssignSectionGate(SectionGate aSectionGate)
        {
            sectionGate = aSectionGate;
        }

        /// <summary>
        /// Returns the internal list itself, so callers also see levels added later.
        /// </summary>
        public IEnumerable<LevelItem> EnumLevels()
        {
            return _levels;
        }

        /// <summary>
        /// Pushes the current isLocked value to every grouped level and to the gate, if there is
        /// one. It must follow the level and gate assignment to reach them.
        /// </summary>
        public void InitVisibility()
        {
            var locked = isLocked;
            foreach (var levelItem in _levels)
            {
                levelItem.SetLockStatus(locked);
            }
            if (sectionGate != null)
            {
                sectionGate.SetLockStatus(locked);
            }
        }

        /// <summary>
        /// Clears the lock and applies it again through InitVisibility.
        /// </summary>
        public void DoSystemUnlockAnimation()
        {
            isLocked = false;
            InitVisibility();
        }
    }
}
