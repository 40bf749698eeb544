namespace LEDShowCX.UserForms
{
    /// <summary>
    /// The About dialog Config.ini's App_About=true chooses; it shows what NewAbout shows.
    /// </summary>
    public class PSAbout : NewAbout
    {
    }
}
