namespace Domain.Entities
{
    /// <summary>
    /// Keys of the interface texts; each name is a "KEY:text" line in the language files that
    /// Localization loads.
    /// </summary>
    public enum R
    {
        AUTH_WARNING_NETWORK,
        AUTH_WARNING_UNKNOWN,
        BAD_CONNECTION_YES_IT_MY_FAULT_NODE_DEDICATED,
        CHECK_INTERNET,
        ContentWasChangeByLanguage,
        Floor_f,
        hIntro_Link_not_working,
        NO_ESTATES_FOR_PORTFOLIO,
        NO_TOURS_FOR_DISPLAY,
        SERVER_SHITS,
        SERVER_SHITS_STORY_TIME_IM_SORRY,
        SOMETHING_GOES_WRONG_FOR_DISPLAY_TOURS,
        UiAccount_Login_Btn,
        UiAccount_LoginAsGuest,
        UiAccount_LoginText,
        UiAccount_LoginText_Btn,
        UiWindow_TourById,
        UiWindow_TourById_Error
    }
}
