// Stand-in for the NCMB SDK's small types, not the real SDK.
using System;

namespace NCMB
{
    public class NCMBException : Exception
    {
        public NCMBException(string message) : base(message)
        {
        }
    }

    public struct NCMBGeoPoint
    {
        public NCMBGeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    // The SDK's settings component; the stand-in needs no keys.
    public class NCMBSettings : UnityEngine.MonoBehaviour
    {
    }
}
