/*
 * One licensed option of a licence certificate: the product it belongs to, its name and value
 * (for example Toolbox4ELO / ELOSync / 1, or AllowedCommands with a list of cmdlet names).
 */
namespace Belveza.Security.LicenseManagement
{
    public class LicenseOption
    {
        public string ProductName { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
