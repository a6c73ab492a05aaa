// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): signs a device in to its
// account (made on the first login that asks for it) and keeps the player's inventory; a Google Play receipt whose signature checks (the Unity IAP stand-in signs with the
// SHA-256 of the receipt json) grants its product. Answers through the callbacks passed, on the
// next frame.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage { get; internal set; }
        public string GenerateErrorReport() { return ErrorMessage; }
    }

    public static class PlayFabClientAPI
    {
        /// <summary>
        /// In this stub, one inventory serves every player and is held only in memory for the
        /// process, whereas PlayFab keeps each player's inventory on its servers.
        /// </summary>
        static readonly List<ItemInstance> inventory = new List<ItemInstance>();
        static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            string device = request.AndroidDeviceId ?? "";
            bool created = !accounts.ContainsKey(device) && request.CreateAccount == true;
            if (created) accounts[device] = (accounts.Count + 1).ToString("X16");
            if (!accounts.TryGetValue(device, out string id))
            {
                var error = new PlayFabError { ErrorMessage = "User not found" };
                Answers.NextFrame(() => errorCallback?.Invoke(error));
                return;
            }
            Answers.NextFrame(() => resultCallback?.Invoke(new LoginResult { PlayFabId = id, NewlyCreated = created }));
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            var result = new GetUserInventoryResult { Inventory = new List<ItemInstance>(inventory) };
            Answers.NextFrame(() => resultCallback?.Invoke(result));
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            string productId = null;
            if (request.ReceiptJson != null && request.Signature == Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(request.ReceiptJson))))
            {
                try
                {
                    using (var receipt = JsonDocument.Parse(request.ReceiptJson))
                        if (receipt.RootElement.TryGetProperty("productId", out var id)) productId = id.GetString();
                }
                catch (JsonException) { }
            }
            if (productId == null)
            {
                var error = new PlayFabError { ErrorMessage = "Receipt is invalid" };
                Answers.NextFrame(() => errorCallback?.Invoke(error));
                return;
            }
            // The same receipt grants its product again on every call here, and CurrencyCode and
            // PurchasePrice go unused; PlayFab refuses a receipt it has already redeemed.
            inventory.Add(new ItemInstance { ItemId = productId });
            Answers.NextFrame(() => resultCallback?.Invoke(new ValidateGooglePlayPurchaseResult()));
        }
    }
}

namespace PlayFab.ClientModels
{
    public class ItemInstance
    {
        public string ItemId;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool? CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
    }

    public class ValidateGooglePlayPurchaseRequest
    {
        public string CurrencyCode;
        public uint? PurchasePrice;
        public string ReceiptJson;
        public string Signature;
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }
}
