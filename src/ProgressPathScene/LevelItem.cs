/*
 * Represents one level node on the progress path. In the editor it keeps the object's name and
 * child visuals in sync with its inspector fields every frame. In play mode, Awake caches its
 * child parts and sets up either a numbered level or a bonus level, depending on whether bonusName
 * is empty. Progress data arrives through AssignProgressPathData, after which SetLockStatus shows
 * stars, crown, number and description from the player's saved result.
 */
using System;
using UnityEngine;

namespace ProgressPathScene
{
    /// <summary>
    /// ExecuteInEditMode makes Update run while editing, which is where the naming and preview
    /// refresh happens.
    /// </summary>
    [ExecuteInEditMode]
    public class LevelItem : MonoBehaviour
    {
        /// <summary>
        /// Radius of the faint wire sphere drawn around the level point in the scene view.
        /// </summary>
        public const float cLevelPointRadius = 0.65f;
        [Range(1, 3)]
        public int coreStarSize = 1;
        public Color coreStarChromeColor = Color.white;
        public int levelNumber = 1;
        public string bonusName;
        public LevelBonusType levelBonusType;

        private LevelNumber _levelNumber;
        private LevelStars _levelStars;
        private LevelCoreStar _levelCoreStar;
        private LevelBonusCrown _levelBonusCrown;
        private LevelBonusSymbol _levelBonusSymbol;
        private LevelBonusDescription _levelBonusDescription;
        internal LevelLink linkToNext;
        internal LevelLink linkToPrev;
        private bool _canPlay;

        protected void Awake()
        {
            _levelNumber = transform.GetComponentInChildren<LevelNumber>();
            _levelStars = transform.GetComponentInChildren<LevelStars>();
            _levelCoreStar = transform.GetComponentInChildren<LevelCoreStar>();
            _levelBonusCrown = transform.GetComponentInChildren<LevelBonusCrown>();
            _levelBonusSymbol = transform.GetComponentInChildren<LevelBonusSymbol>();
            _levelBonusDescription = transform.GetComponentInChildren<LevelBonusDescription>();

            // Setup is skipped outside play mode. Plain levels need LevelNumber, LevelCoreStar and
            // LevelStars children, and bonus levels need symbol, description and crown children,
            // because these calls are not null-checked.
            if (Application.isPlaying)
            {
                if (string.IsNullOrEmpty(bonusName))
                {
                    _levelNumber.SetLevelNumber(levelNumber, bonusName);
                    _levelCoreStar.SetCoreStarProps(coreStarSize, coreStarChromeColor);
                    // -1 hides all stars until SetLockStatus supplies a real count.
                    _levelStars.SetStarsCount(-1, false);
                }
                else
                {
                    _levelBonusSymbol.SetBonusType(levelBonusType);
                    _levelBonusDescription.SetDescription(bonusName);
                    _levelBonusCrown.SetCrown(false);
                }
            }
        }

        protected void Update()
        {
            // Runs only in the editor while not playing; play mode never renames or refreshes the
            // object here.
            if (Application.isEditor && !Application.isPlaying)
            {
                CheckLevelItemDesignProps();
            }
        }

        protected void OnDrawGizmos()
        {
            Gizmos.color = new Color(1, 1, 1, 0.2f);
            Gizmos.DrawWireSphere(transform.position, cLevelPointRadius);
        }

        private void CheckLevelItemDesignProps()
        {
            // Names the object by its zero-padded level number, with the bonus type appended for
            // bonus levels. Level 7 becomes LevelItem_007, or LevelItem_007_ followed by the type
            // name when bonusName is set.
            var goName = "LevelItem_" + levelNumber.ToString("000");
            if (!string.IsNullOrEmpty(bonusName))
            {
                goName += "_" + levelBonusType;
            }
            if (transform.name != goName) { transform.name = goName; }

            // Children are looked up and null-checked on every call, so an object missing one of
            // its parts still previews the others.
            var levelNumberComponent = transform.GetComponentInChildren<LevelNumber>();
            if(levelNumberComponent != null)
            {
                levelNumberComponent.SetLevelNumber(levelNumber, bonusName);
            }

            var levelCoreStarComponent = transform.GetComponentInChildren<LevelCoreStar>();
            if (levelCoreStarComponent != null)
            {
                levelCoreStarComponent.SetCoreStarProps(coreStarSize, coreStarChromeColor);
            }

            var levelBonusSymbolComponent = transform.GetComponentInChildren<LevelBonusSymbol>();
            if (levelBonusSymbolComponent != null)
            {
                levelBonusSymbolComponent.SetBonusType(levelBonusType);
            }

            var levelBonusDescriptionComponent = transform.GetComponentInChildren<LevelBonusDescription>();
            if (levelBonusDescriptionComponent != null)
            {
                levelBonusDescriptionComponent.SetDescription(bonusName);
            }
        }

        public bool isBonusLevel
        {
            // True whenever a LevelBonusSymbol child exists, found lazily on first use; it does
            // not look at bonusName.
            get
            {
                if (_levelBonusSymbol == null) { _levelBonusSymbol = transform.GetComponentInChildren<LevelBonusSymbol>(); }
                return _levelBonusSymbol != null;
            }
        }

        public void UpdateLevelProperties(ProgressPathLevel aProgressPathLevel)
        {
            bonusName = aProgressPathLevel.bonusName;
            // The bonus type is copied only together with a bonus name; otherwise it resets to
            // None, so a plain level never keeps an old type.
            if (!string.IsNullOrEmpty(bonusName))
            {
                levelBonusType = aProgressPathLevel.levelBonusType;
            }
            else
            {
                levelBonusType = LevelBonusType.None;
            }
        }

        public ProgressPathLevel progressPathDataLevel { get; private set; }
        public PlayerProgressLevelInfo playerProgressLevelInfo { get; private set; }
        public ProgressPathSection progressPathSection { get; private set; }
        /// <summary>
        /// Falls back to section 1 when no section was assigned.
        /// </summary>
        public int sectionNumber { get { return (progressPathSection == null ? 1 : progressPathSection.sectionNumber); } }

        public void AssignProgressPathData(ProgressPathLevel aProgressPathDataLevel, ProgressPathSection aProgressPathSection)
        {
            progressPathDataLevel = aProgressPathDataLevel;
            progressPathSection = aProgressPathSection;
            // Progress info is looked up by the level's file. With null level data, the previously
            // found info is kept.
            if (progressPathDataLevel != null)
            {
                playerProgressLevelInfo = PlayerProgressData.data.FindLevelInfo(progressPathDataLevel.levelFile);
            }
        }

        public bool canPlay { get { return _canPlay; } }

        /// <summary>
        /// Locking hides the stars, number and description and blocks play. Unlocking shows filled
        /// stars from saved progress, or three empty stars when there is none, and shows the crown
        /// when levelBonusSuccess is above zero. Locking leaves the crown unchanged.
        /// </summary>
        public void SetLockStatus(bool locked)
        {
            _canPlay = !locked;
            if (locked)
            {
                if (_levelStars != null) { _levelStars.SetStarsCount(-1, false); }
            }
            else
            {
                if (_levelStars != null)
                {
                    if (playerProgressLevelInfo != null) { _levelStars.SetStarsCount(playerProgressLevelInfo.starsCount, playerProgressLevelInfo.levelBonusSuccess > 0); } 
                    else { _levelStars.SetStarsCount(0, false); }
                }
                if (_levelBonusCrown != null)
                {
                    _levelBonusCrown.SetCrown((playerProgressLevelInfo != null) && (playerProgressLevelInfo.levelBonusSuccess > 0));
                }
            }
            if (_levelNumber != null) { _levelNumber.gameObject.SetActive(!locked); }
            if (_levelBonusDescription != null) { _levelBonusDescription.gameObject.SetActive(!locked); }
        }
    }
}
