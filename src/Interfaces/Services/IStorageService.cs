/*
 * Declares named key-value storage with typed Set and Get overloads. It also has properties for
 * session state: auth and refresh tokens, login and biometric flags, user identity and cached API
 * models.
 */
using System;
using ZalvoNia.Enums;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IStorageService
    {
        /// <summary>
        /// Each Set takes a name key and returns a bool. When the argument's static type is one of
        /// the listed types, C# overload resolution picks the non-generic overload over
        /// Set&lt;T&gt;.
        /// </summary>
        bool Set<T>(string name, T value);
        bool Set(string name, string value);
        bool Set(string name, int value);
        bool Set(string name, float value);
        bool Set(string name, double value);
        bool Set(string name, decimal value);
        bool Set(string name, long value);
        bool Set(string name, bool value);
        bool Set(string name, DateTime value);
        bool Set(string name, Guid value);

        /// <summary>
        /// Each Get pairs a name with a defaultValue whose static type selects the overload, with
        /// the same preference for non-generic matches as Set.
        /// </summary>
        T Get<T>(string name, T defaultValue);
        string Get(string name, string defaultValue);
        int Get(string name, int defaultValue);
        float Get(string name, float defaultValue);
        double Get(string name, double defaultValue);
        decimal Get(string name, decimal defaultValue);
        long Get(string name, long defaultValue);
        bool Get(string name, bool defaultValue);
        DateTime Get(string name, DateTime defaultValue);
        Guid Get(string name, Guid defaultValue);

        void InitStorage();

        string AuthToken { get; set; }

        string RefreshToken { get; set; }

        bool AutoLogin { get; set; }

        bool FingerprintEnabled { get; set; }

        bool FaceIdEnabled { get; set; }

        string Username { get; set; }

        string UserPin { get; set; }

        AuthType AuthType { get; set; }

        void Logout();
        /// <summary>
        /// Takes in one call values that parallel the Username, AutoLogin, AuthToken, RefreshToken
        /// and UserType properties.
        /// </summary>
        void Login(string username, bool autoLogin, string authToken, string refreshToken, UserType userType);
        void ChangeAutoLogin();

        UserType UserType { get; set; }

        UserElementsApiModel UserElements { get; set; }

        RiskScoreApiModel RiskScore { get; set; }

        string CurrentMenu { get; set; }

        NotificationModel CurrentNotification { get; set; }
    }
}
