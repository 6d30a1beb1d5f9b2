using System;
using PlayFab.Internal;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Private information about a player, shared only with that player and the title holding the private data.
    /// </summary>
    public class UserPrivateAccountInfo
    {
        /// <summary>
        /// user email address attached to their account
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// Settings specific to this user.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// boolean for whether this user needs attribution
        /// </summary>
        public bool NeedsAttribution { get; set; }
    }

    /// <summary>
    /// Information about the user taken from Steam
    /// </summary>
    public class UserSteamInfo
    {
        /// <summary>
        /// unique Steam identifier for this user
        /// </summary>
        public string SteamId { get; set; }
        /// <summary>
        /// two-character representation of the user's country
        /// </summary>
        public string SteamCountry { get; set; }
        /// <summary>
        /// the currency the user is permitted to purchase on the Steam microtransaction system
        /// </summary>
        public Currency? SteamCurrency { get; set; }
        /// <summary>
        /// the activation status of the title on the user's Steam account
        /// </summary>
        public TitleActivationStatus? SteamActivationStatus { get; set; }
    }

    /// <summary>
    /// Title-specific information for the user account
    /// </summary>
    public class UserTitleInfo
    {
        /// <summary>
        /// title-specific display name for the user, if set
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// source by which the user first joined the title, if known
        /// </summary>
        public UserOrigination? Origination { get; set; }
        /// <summary>
        /// timestamp indicating when did this user first sign into this title
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// timestamp indicating when did this user last sign into this title
        /// </summary>
        public DateTime? LastLogin { get; set; }
        /// <summary>
        /// timestamp indicating when did this user first sign into this title
        /// </summary>
        public DateTime? FirstLogin { get; set; }
        /// <summary>
        /// boolean indicating whether or not the user is currently banned for a title by a title admin
        /// </summary>
        public bool? isBanned { get; set; }
    }
}
