// Stand-in for PackageGarden.Licensing.Validator, the licence check of the commercial licence library
// (not served). It always refuses: no key, file, setting or date turns it on. The product runs as an
// unlicensed trial.
namespace PackageGarden.Licensing
{
    public class Validator
    {
        public Validator(string productName, string certificateFile, string licenseFile, string licensesFolder, int majorVersion)
        {
        }

        public bool IsValid()
        {
            return false;
        }

        public bool IsTrial()
        {
            return true;
        }

        public string GetInvalidLicenseMessage()
        {
            return "No valid license found: Bulk Manager runs as a trial.";
        }
    }
}
