/*
 * Keeps app preferences and session state. Typed values go into the Plugin.Settings store, and
 * other objects are stored there as JSON under the given key. The two tokens live in static
 * fields; ChangeAutoLogin is the only code that copies them into Xamarin.Essentials SecureStorage,
 * and InitStorage reads them back. Login and Logout set the properties first and call
 * ChangeAutoLogin last, so the secure copy matches the fields.
 */
using System;
using ZalvoNia.Interfaces.Services;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;
using ZalvoNia.Models;
using ZalvoNia.Enums;

namespace ZalvoNia.Services
{
	public class StorageService : IStorageService
	{
		private static ISettings AppSettings => CrossSettings.Current;

		/// <summary>
		/// Objects without a typed overload are stored as JSON text. Null is stored as an empty
		/// string, which Get&lt;T&gt; treats as missing and answers with its default.
		/// </summary>
		public bool Set<T>(string name, T value)
		{
			// Matches only when T is System.Enum itself; a concrete enum such as AuthType takes
			// the JSON path below.
			if (typeof(T) == typeof(Enum))
				return AppSettings.AddOrUpdateValue(name, Convert.ToInt32(value));

			if (value == null) return AppSettings.AddOrUpdateValue(name, string.Empty);

			var data = JsonConvert.SerializeObject(value);
			return AppSettings.AddOrUpdateValue(name, data);
		}

		public bool Set(string name, string value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, int value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, float value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, double value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, decimal value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, long value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, bool value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, DateTime value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		public bool Set(string name, Guid value)
		{
			return AppSettings.AddOrUpdateValue(name, value);
		}

		/// <summary>
		/// Reads the raw string with an empty fallback, so an absent key and a stored null both
		/// return defaultValue. For example, after Logout stores null for UserElements, the getter
		/// yields a new UserElementsApiModel.
		/// </summary>
		public T Get<T>(string name, T defaultValue)
		{
			if (typeof(T) == typeof(Enum))
				return (T)(object)AppSettings.GetValueOrDefault(name, Convert.ToInt32(defaultValue));

			string data = AppSettings.GetValueOrDefault(name, "");

			if (String.IsNullOrWhiteSpace(data))
				return defaultValue;

			return JsonConvert.DeserializeObject<T>(data);
		}

		public string Get(string name, string defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public int Get(string name, int defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public float Get(string name, float defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public double Get(string name, double defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public decimal Get(string name, decimal defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public long Get(string name, long defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public bool Get(string name, bool defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public DateTime Get(string name, DateTime defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public Guid Get(string name, Guid defaultValue)
		{
			return AppSettings.GetValueOrDefault(name, defaultValue);
		}

		public string AuthToken
		{
			get { return _authToken; }
			set { _authToken = value; }
		}
		/// <summary>
		/// Static, so every StorageService instance shares the same in-memory token; it is not
		/// written to Settings.
		/// </summary>
		private static string _authToken = null;

		public string RefreshToken
		{
			get { return _refreshToken; }
			set { _refreshToken = value; }
		}
		private static string _refreshToken = null;

		public bool AutoLogin
		{
			get { return Get(nameof(AutoLogin), true); }
			set { Set(nameof(AutoLogin), value); }
		}

		public bool FingerprintEnabled
		{
			get { return Get(nameof(FingerprintEnabled), false); }
			set { Set(nameof(FingerprintEnabled), value); }
		}

		public bool FaceIdEnabled
		{
			get { return Get(nameof(FaceIdEnabled), false); }
			set { Set(nameof(FaceIdEnabled), value); }
		}

		public string Username
		{
			get { return Get(nameof(Username), string.Empty); }
			set { Set(nameof(Username), value); }
		}

		public string UserPin
		{
			// The key includes the current username, so user u1 gives u1:UserPin. Each user keeps
			// a separate PIN, and changing Username switches which PIN is read.
			get { return Get(Username + ":" + nameof(UserPin), string.Empty); }
			set { Set(Username + ":" + nameof(UserPin), value); }
		}

		public AuthType AuthType
		{
			get { return Get<AuthType>(nameof(AuthType), AuthType.Unset); }
			set { Set(nameof(AuthType), value); }
		}

		public UserType UserType
		{
			get { return Get<UserType>(nameof(UserType), UserType.Explore); }
			set { Set(nameof(UserType), value); }
		}

		public UserElementsApiModel UserElements
		{
			get { return Get(nameof(UserElements), new UserElementsApiModel()); }
			set { Set(nameof(UserElements), value); }
		}
		
		public RiskScoreApiModel RiskScore
		{
			get { return Get<RiskScoreApiModel>(nameof(RiskScore), null); }
			set { Set(nameof(RiskScore), value); }
		}

		public string CurrentMenu
		{
			get { return Get(nameof(CurrentMenu), string.Empty); }
			set { Set(nameof(CurrentMenu), value); }
		}

		public NotificationModel CurrentNotification
		{
			get { return _currentNotification; }
			set { _currentNotification = value; }
		}
		/// <summary>
		/// Held only in memory and shared by all instances; it is not persisted.
		/// </summary>
		private static NotificationModel _currentNotification = null;

		/// <summary>
		/// When AutoLogin is set, loads both tokens from SecureStorage into the static fields,
		/// blocking on each read. Otherwise the fields are left as they are.
		/// </summary>
		public void InitStorage()
		{
			if (AutoLogin)
			{
				_authToken = SecureStorage.GetAsync(nameof(AuthToken)).Result;
				_refreshToken = SecureStorage.GetAsync(nameof(RefreshToken)).Result;
			}
		}

		public void Logout()
		{
			AuthToken = "";
			RefreshToken = "";
			// AutoLogin is true here, so the following ChangeAutoLogin writes the just-emptied
			// tokens over the secure copies.
			AutoLogin = true;
			UserElements = null;
			CurrentMenu = "";
			UserType = UserType.Explore;
			ChangeAutoLogin();
		}

		public void Login(string username, bool autoLogin, string authToken, string refreshToken, UserType userType)
		{
			Username = username;
			AutoLogin = autoLogin;
			AuthToken = authToken;
			RefreshToken = refreshToken;
			UserType = userType;
			// Runs after the tokens and AutoLogin are assigned, since it reads both to decide what
			// to save.
			ChangeAutoLogin();
		}

		public void ChangeAutoLogin()
		{
			if (AutoLogin)
			{
				// Null tokens are saved as empty strings, and Wait blocks until each write
				// finishes.
				SecureStorage.SetAsync(nameof(AuthToken), _authToken ?? string.Empty).Wait();
				SecureStorage.SetAsync(nameof(RefreshToken), _refreshToken ?? string.Empty).Wait();
			}
			else
			{
				// With AutoLogin off, the secure copies are blanked while the in-memory tokens
				// stay usable for the session.
				SecureStorage.SetAsync(nameof(AuthToken), string.Empty).Wait();
				SecureStorage.SetAsync(nameof(RefreshToken), string.Empty).Wait();
			}
		}
	}
}
