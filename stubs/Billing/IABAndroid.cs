// Stand-in for the Android in-app billing plugin (IABAndroid and its IABAndroidManager). It answers
// unpaid: billing is reported unsupported and a purchase fails. Only a test's own call,
// IABAndroid.SimulatePurchaseForTest, makes it report billing supported and then a verified purchase.
// As on the device, the answers come later, through the manager object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid {
    static string[] testPurchase;

    public static void init(string publicKey) { }

    public static void startCheckBillingAvailableRequest() {
        IABAndroidManager.BillingSupported(testPurchase != null);
    }

    public static void purchaseProduct(string productId) {
        if (testPurchase != null && testPurchase[0] == productId) {
            IABAndroidManager.PurchaseVerified(testPurchase[0], testPurchase[1], testPurchase[2]);
            testPurchase = null;
        } else {
            IABAndroidManager.PurchaseFailed(productId);
        }
    }

    // A test's purchase ends with the world it was made in.
    internal static void Forget() { testPurchase = null; }

    /// <summary>For tests only: billing is reported supported, and the next purchase of productId
    /// is reported verified with this order JSON and signature.</summary>
    public static void SimulatePurchaseForTest(string productId, string json, string signature) {
        testPurchase = new string[] { productId, json, signature };
        IABAndroidManager.BillingSupported(true);
    }
}

// The cancel, refund and restore answers are never given here.
#pragma warning disable 67
public class IABAndroidManager : MonoBehaviour {
    public static event Action<bool> billingSupportedEvent;
    public static event Action<string, string> purchaseSignatureVerifiedEvent;
    public static event Action<string> purchaseSucceededEvent;
    public static event Action<string> purchaseCancelledEvent;
    public static event Action<string> purchaseRefundedEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action transactionsRestoredEvent;
    public static event Action<string> transactionRestoreFailedEvent;

    static readonly Queue<Action> answers = new Queue<Action>();

    // The plugin's answers reach this object whatever scene is loaded.
    void Awake() { DontDestroyOnLoad(gameObject); }

    void OnDestroy() {
        answers.Clear();
        IABAndroid.Forget();
    }

    void Update() {
        while (answers.Count > 0) answers.Dequeue()();
    }

    internal static void BillingSupported(bool supported) {
        answers.Enqueue(() => { if (billingSupportedEvent != null) billingSupportedEvent(supported); });
    }

    internal static void PurchaseVerified(string productId, string json, string signature) {
        answers.Enqueue(() => {
            if (purchaseSignatureVerifiedEvent != null) purchaseSignatureVerifiedEvent(json, signature);
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId);
        });
    }

    internal static void PurchaseFailed(string productId) {
        answers.Enqueue(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(productId); });
    }
}
