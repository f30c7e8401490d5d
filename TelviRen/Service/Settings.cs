/*
 * Wraps the platform key-value settings store (CrossSettings.Current), where every value is kept
 * as a string. Get returns null for a missing key, and Set removes the key when given null or
 * empty text. The typed properties parse and format through these two methods. The
 * TelviRenSettings object is cached in floatingAppSettings. It is written to the store only when
 * App.PermissionsApproved is true; otherwise it lives only in memory until SaveBeforeClose writes
 * it. Authentication cookies are stored as JSON under their own key, and ClearAllSettings wipes
 * the store, the cache, user info and platform cookies together.
 */
using System;
using System.Collections.Generic;

using TelviRen.Objects;
using TelviRen.Objects.Authentication;

using Xamarin.Forms;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Web;
using TelviRen.Interface;

namespace TelviRen.Service
{
    public static class Settings
    {

		private readonly static string pDeviceTokenKey = "device-token";
		private readonly static string pAddedToCartCountKey = "added-to-cart";
		private readonly static string pLastRequestReviewTimeKey = "last-request-review-time";
		
		private readonly static string pTokenAppSettingKey = "tokenappsettingskey";
        private readonly static string pCookieContainerKey = "cookieContainerKey";
		private readonly static string SettingsDefault = string.Empty;
        public readonly static string projectCountKey = "projectCountKey";
        private static string DeviceIdKey { get; } = "deviceId";
        private static string FCMTokenKey { get; } = "fcm-token";
        /// <summary>
        /// In-memory copy of the last parsed settings, shared by the get, set, save and clear
        /// methods; null until something is set or loaded, and reset to null by ClearAllSettings.
        /// </summary>
        private static TelviRenSettings floatingAppSettings = null;

		private static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}

		private static string GetDeviceTokenInAppDefaults()
        {
			return Get(pDeviceTokenKey);
        }

        public static int SavedProjectCount
        {
            get
            {
                int saveCount = 0;

                // Check if the string is empty or null
                if (int.TryParse(Settings.Get(projectCountKey), out saveCount)) {
                    return saveCount;
                }

                return 0;
            }
            set
            {
                // Writes the count as decimal text, so 3 is stored as "3"; 0 is stored as "0"
                // rather than removing the key, because the text is not empty.
                bool success = Settings.Set(projectCountKey, string.Format("{0}", value));

		        Console.WriteLine("Success: {0}", success);
            }
        }

        public static void LoadAuthenticationCookies()
        {
            string serializeObject = Settings.Get(pCookieContainerKey);
            // Nothing is stored yet, so the current cookie jar is left as it is.
            if (!string.IsNullOrEmpty(serializeObject))
            {
                var customListContainer = JsonConvert.DeserializeObject<CustomListContainer>(serializeObject);
                // A stored container with no cookies does not replace the jar in UserInfo.
                if (customListContainer.Cookies.Count > 0)
                {
                    UserInfo.CookieJar = customListContainer;
                }
            }
        }

        public static void SaveAuthenticationCookies(CustomListContainer container)
        {
            try
            {
                string serializeObject = JsonConvert.SerializeObject(container);

                // Serialization errors and anything Set rethrows are sent to CrashService here
                // instead of reaching the caller.
                bool success = Settings.Set(pCookieContainerKey, serializeObject);

                if (success)
                    Console.WriteLine("Success: {0}", success);
            }
             catch (Exception ex)
            {
                TelviRen.Services.CrashService.Error(ex);
            }
        }
    

        public static void ClearAllSettings()
        {
            // The store is cleared first. The cache is then nulled so
            // GetZalmelixAuthenticationSettings cannot return settings that no longer exist in the
            // store.
            AppSettings.Clear();
            floatingAppSettings = null;
            UserInfo.CartInfo = null;
            UserInfo.CookieJar = null;
            DependencyService.Get<IClearCookies>().ClearAllCookies();
        }
        
        /// <summary>
        /// Returns the cache if it is filled. If the cache is empty and permissions are approved,
        /// it loads the settings from the store once and caches them. Otherwise it returns the
        /// cache, which is null in that branch, so callers must handle null.
        /// </summary>
        public static TelviRenSettings GetZalmelixAuthenticationSettings()
        {
            TelviRenSettings appSettings = null;

            if (floatingAppSettings != null)
            {
                appSettings = floatingAppSettings;
            }
            else if (App.PermissionsApproved)
            {
                string serializeObject = Settings.Get(pTokenAppSettingKey);
                if (!string.IsNullOrEmpty(serializeObject))
                {
                    appSettings = floatingAppSettings = JsonConvert.DeserializeObject<TelviRenSettings>(serializeObject);
                }
		    }
            else
            {
                appSettings = floatingAppSettings;
            }

            return appSettings;
        }
        
        /// <summary>
        /// With permissions approved, a non-empty value is stored, then parsed and cached; null or
        /// empty text changes nothing and returns null. Without permissions, the value is only
        /// parsed into the cache and never stored.
        /// </summary>
        public static TelviRenSettings SetTelviRenSettings(string value)
        {
            TelviRenSettings appSettings = null;
		
		    if (App.PermissionsApproved)
		    {
			    if (!string.IsNullOrEmpty(value))
			    {
                    bool success = Settings.Set(pTokenAppSettingKey, value);
	
					if (success)
					{
						Console.WriteLine("Success: {0}", success);
		            }
		
		            appSettings = floatingAppSettings = JsonConvert.DeserializeObject<TelviRenSettings>(value);
                }
            }
            else
            {
                appSettings = floatingAppSettings = JsonConvert.DeserializeObject<TelviRenSettings>(value);
            }

            return appSettings;
        }

        public static void SaveBeforeClose()
        {
			// Writes the cached settings only when permissions are approved and no stored copy
			// exists yet, so settings set earlier while they were only in memory are kept.
			if (App.PermissionsApproved && Settings.Get(pTokenAppSettingKey) == null)
			{
				string appSettings = JsonConvert.SerializeObject(floatingAppSettings);
		
		        if (!string.IsNullOrEmpty(appSettings))
		        {
		            bool success = Settings.Set(pTokenAppSettingKey, appSettings);
		
		            if (success)
		            {
		    			Console.WriteLine("Success: {0}", success);
		            }
		        }
		
            }
        }

        /// <summary>
        /// The first call creates a token, stores it, and returns the same token on every later
        /// call until the settings are cleared. URL encoding applies only to the returned text; the
        /// stored token is unencoded.
        /// </summary>
        public static string GetDeviceToken(bool urlEncode)
        {
            var deviceToken = GetDeviceTokenInAppDefaults();

            if (deviceToken == null)
            {
                deviceToken = GetNewUUIDWithoutDashes();
                bool success = Settings.Set(pDeviceTokenKey, deviceToken);

                if (success)
                    Console.WriteLine("Success: {0}", success);
            }

            if (urlEncode)
            {
                deviceToken = HttpUtility.UrlEncode(deviceToken);
            }

            return deviceToken;
        }

        public static string GetNewUUIDWithoutDashes()
        {
            // Removing the dashes from a GUID's standard text form leaves its 32 hex digits.
            return Zalmelix.Shared.Statics.GetGuid.ToString().Replace("-", "");
        }

		public static int AddedToCartCount
		{
			get
			{
				// A missing or unparsable value leaves count at 0.
				int.TryParse(Settings.Get(pAddedToCartCountKey), out int count);

				return count;
			}

			set
			{
				bool success = Settings.Set(pAddedToCartCountKey, value.ToString());

		        if (success)
			        Console.WriteLine("Success: {0}", success);
            }
		}
		
		public static DateTime LastRequestReviewTime
		{
			get
			{
				// A missing or unparsable value leaves the time at DateTime.MinValue.
				DateTime.TryParse(Settings.Get(pLastRequestReviewTimeKey), out DateTime lastReviewTime);

				return lastReviewTime;
			}

			set
			{
				// Only the date is stored, so reading the value back gives midnight of that day.
				bool success = Settings.Set(pLastRequestReviewTimeKey, value.ToLongDateString());
	
		        if (success)
			        Console.WriteLine("Success: {0}", success);
            }
		}

        public static string FCMToken
        {
            // Assigning null or empty text removes the key, because Set treats that as a removal.
            get => Settings.Get(FCMTokenKey);
            set => Settings.Set(FCMTokenKey, value);
        }

        public static string DeviceId
        {
            get => Settings.Get(DeviceIdKey);
            set => Settings.Set(DeviceIdKey, value);
        }

        public static string Get(string key)
        {
			// Null is the default, so a missing key reads as null rather than as an empty string.
			return AppSettings.GetValueOrDefault(key, null);
		}

		/// <summary>
		/// An empty or null value removes the key and reports true. Any other value returns the
		/// store's own result. Exceptions are written to the console and thrown again.
		/// </summary>
		public static bool Set(string key, string value)
        {
			var success = false;

			try
			{
				if (string.IsNullOrEmpty(value))
				{
					AppSettings.Remove(key);

					// Must return success since you can remove a non-existing value.
					success = true;
				}
				else
				{
					return AppSettings.AddOrUpdateValue(key, value);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				throw ex;
			}

			return success;
        }
    }
}
