// Stands in for the app store's billing service: every purchase answers unpaid. Only a test's own
// call (Pay) lets the next purchase of that product through.
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        static readonly HashSet<string> _paid = new HashSet<string>();

        public static bool isAvailable
        {
            get { return true; }
        }

        public static void Pay(string productId)
        {
            _paid.Add(productId);
        }

        public static bool Purchase(string productId)
        {
            bool paid = _paid.Remove(productId);
            Debug.Log("Store: " + productId + (paid ? " paid" : " not paid"));
            return paid;
        }
    }
}
