// Stand-in for the platform's face SDK, which drives a camera device: there is no device here, so
// releasing the SDK only logs.
using UnityEngine;

namespace nd
{
    public static class NDFaceSDK
    {
        public static void UninitSDK()
        {
            Debug.Log("NDFaceSDK.UninitSDK");
        }
    }
}
