// Stand-in for Google Play services' Status (Com.Google.Android.Gms.Common.Api), the type that src/Com/.../Result.cs names.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
