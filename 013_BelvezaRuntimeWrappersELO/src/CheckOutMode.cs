/*
 * The checkoutMode values for CheckOut, 0 to 2; NoAppActivate, being 0, is also the enum's
 * default.
 */
using System.Runtime.InteropServices;


namespace Belveza.Runtime.Wrappers.ELO
{
    /// <summary>
    ///     WebHelp
    /// </summary>
    ///  https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
    [ComVisible(true)]
    public enum CheckOutMode
    {
        NoAppActivate = 0,
        ActivateApp = 1,
        ActivateAppPromptUser = 2
    }
}
