// Stand-in for the Tapjoy Unity SDK, namespace TapjoyUnity: connect, the offerwall placement (content ready on a later
// frame unless StandIns.SdkSettings.NoFill; shown, then dismissed by the viewer), and the virtual-currency balance,
// which the offerwall raises by env UNITY_TAPJOY_OFFER (an int, earned each time the wall is shown; default 0).
using System;
using StandIns;
using UnityEngine;

namespace TapjoyUnity
{
    /// <summary>
    /// Connect ignores the key except in its log line and always succeeds on the next posted step,
    /// whereas the Tapjoy SDK checks the key with its servers and can raise OnConnectFailure
    /// instead.
    /// </summary>
    public static class Tapjoy
    {
        private const string CurrencyName = "Jewel";
        private static int _balance;

        static Tapjoy()
        {
            SdkRunner.DeviceReset += () =>
            {
                IsConnected = false;
                _balance = 0;
                OnConnectSuccess = null;
                OnGetCurrencyBalanceResponse = null;
                OnGetCurrencyBalanceResponseFailure = null;
                OnEarnedCurrency = null;
                OnSpendCurrencyResponse = null;
                OnSpendCurrencyResponseFailure = null;
            };
        }

        public static event Action OnConnectSuccess;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;

        public static bool IsConnected { get; private set; }

        public static void Connect(string sdkKey)
        {
            SdkRunner.Post(() =>
            {
                IsConnected = true;
                Debug.Log("[Tapjoy] connected" + (string.IsNullOrEmpty(sdkKey) ? "" : " with key " + sdkKey));
                if (OnConnectSuccess != null)
                    OnConnectSuccess();
            });
        }

        public static void Connect()
        {
            Connect(null);
        }

        public static void GetCurrencyBalance()
        {
            SdkRunner.Post(() =>
            {
                if (!IsConnected)
                {
                    if (OnGetCurrencyBalanceResponseFailure != null)
                        OnGetCurrencyBalanceResponseFailure("Not connected");
                    return;
                }
                if (OnGetCurrencyBalanceResponse != null)
                    OnGetCurrencyBalanceResponse(CurrencyName, _balance);
            });
        }

        public static void SpendCurrency(int amount)
        {
            SdkRunner.Post(() =>
            {
                if (!IsConnected || amount < 0 || amount > _balance)
                {
                    if (OnSpendCurrencyResponseFailure != null)
                        OnSpendCurrencyResponseFailure("Balance too low: " + _balance);
                    return;
                }
                _balance -= amount;
                Debug.Log("[Tapjoy] spent " + amount + " " + CurrencyName + ", balance " + _balance);
                if (OnSpendCurrencyResponse != null)
                    OnSpendCurrencyResponse(CurrencyName, _balance);
            });
        }

        internal static void Earn(int amount)
        {
            _balance += amount;
            Debug.Log("[Tapjoy] earned " + amount + " " + CurrencyName + ", balance " + _balance);
            if (OnEarnedCurrency != null)
                OnEarnedCurrency(CurrencyName, amount);
        }
    }

    public class TJPlacement
    {
        private readonly string _name;
        private bool _isContentReady;

        public static event Action<TJPlacement> OnContentDismiss;

        static TJPlacement()
        {
            SdkRunner.DeviceReset += () => OnContentDismiss = null;
        }

        private TJPlacement(string name)
        {
            _name = name;
        }

        public static TJPlacement CreatePlacement(string name)
        {
            return new TJPlacement(name);
        }

        public string GetName()
        {
            return _name;
        }

        public bool IsContentReady()
        {
            return _isContentReady;
        }

        /// <summary>
        /// Only the ready flag changes here, and no request or content-ready event is raised, so
        /// callers have to poll IsContentReady; the Tapjoy SDK's TJPlacement reports these outcomes
        /// through its request and content events.
        /// </summary>
        public void RequestContent()
        {
            SdkRunner.Post(() =>
            {
                _isContentReady = Tapjoy.IsConnected && !SdkSettings.NoFill;
                Debug.Log("[Tapjoy] placement " + _name + (_isContentReady ? ": content ready" : ": no content"));
            });
        }

        /// <summary>Shows the offerwall; the viewer completes the offer from env UNITY_TAPJOY_OFFER and closes it a frame later.</summary>
        public void ShowContent()
        {
            if (!_isContentReady)
                return;
            _isContentReady = false;
            Debug.Log("[Tapjoy] offerwall " + _name + " shown");
            SdkRunner.Post(() =>
            {
                int offer;
                if (int.TryParse(Environment.GetEnvironmentVariable("UNITY_TAPJOY_OFFER"), out offer) && offer > 0)
                    Tapjoy.Earn(offer);
                Debug.Log("[Tapjoy] offerwall " + _name + " dismissed");
                if (OnContentDismiss != null)
                    OnContentDismiss(this);
            });
        }
    }
}
