// Stand-in for the Google Play services Android binding that ships with the Google Play Games plugin
// (not available here): the status type that src/Com/Google/Android/Gms/Common/Api/Result.cs names.
// No line reads a member of it.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
