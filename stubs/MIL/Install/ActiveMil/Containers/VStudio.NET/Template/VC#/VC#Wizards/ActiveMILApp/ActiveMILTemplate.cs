// [!output SAFE_CLASS_NAME]: an ActiveMIL application (assembly [!output GUID_ASSEMBLY]).
namespace [!output SAFE_CLASS_NAME]
{
    public class [!output SAFE_CLASS_NAME]
    {
        public const string Title = "[!output SAFE_CLASS_NAME_UPPERCASE]";
[!beginnot DIGITIZERDECLARE]
        // The default system grabs from its digitizer.
        public bool Grab = true;
[!endnot DIGITIZERDECLARE]
[!beginnot NODIGITIZERDECLARE]
        // The default system cannot grab: images are loaded from files.
        public bool Grab = false;
[!endnot NODIGITIZERDECLARE]
    }
}
