// Stands in for the app's backend: the account routes (IAccountApi.2.cs), the contact route (IContactApi.2.cs),
// the settings routes (ISettingsApi.2.cs) and the region lookup (IRegionApi.2.cs). Sign-in is a plain stand-in:
// passwords are compared as stored and tokens are random strings kept in ApiStore.Sessions.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Routing;

namespace ZalvoNia.Api
{
    public partial class ApiServer
    {
        private void MapAccountRoutes(IEndpointRouteBuilder api, IEndpointRouteBuilder region)
        {
            #region Region

            Map(region, "GET", "/Region/GetUserRegion", Access.Public, null, call =>
            {
                if (string.IsNullOrWhiteSpace(call.Query("username")))
                    throw new ApiError("Please enter your username.");
                // One region: this stand-in; the app appends "/api/v3.0" to the url.
                return new JsonObject { ["name"] = "local", ["url"] = Url };
            });

            #endregion

            #region Sign-in and session

            Map(api, "POST", "/Account/Login", Access.Public, null, call =>
            {
                var user = Store.FindUser(call.Field("Username"));
                if (user == null || ApiStore.Text(user["Password"]) != call.Field("Password"))
                    throw new ApiError("The username or password is incorrect.");
                return TokenAnswer(user, Store.OpenSession(user, call.Field("MobileDeviceId")));
            });

            Map(api, "POST", "/Account/Refresh", Access.Public, null, call =>
            {
                var token = call.Field("RefreshToken");
                var old = Store.Sessions.FirstOrDefault(s => token != null && s.RefreshToken == token && s.RefreshExpires > DateTime.UtcNow);
                var user = old == null ? null : Store.UserById(old.UserId);
                if (user == null)
                    throw new ApiError("Your session has expired. Please sign in again.");
                Store.Sessions.Remove(old);
                return TokenAnswer(user, Store.OpenSession(user, old.MobileDeviceId));
            });

            Map(api, "GET", "/account/Logout", Access.User, null, call =>
            {
                Store.Sessions.Remove(call.Session);
                return null;
            });

            Map(api, "GET", "/account/GetUserElements", Access.Open, null, call => Store.ElementsFor(call.User).DeepClone());

            Map(api, "GET", "/account/getUserPasswordPolicy", Access.Public, null, call => Store.PasswordPolicy.DeepClone());

            #endregion

            #region Register and passwords

            Map(api, "POST", "/account/Register", Access.Public, null, call =>
            {
                var email = call.Field("Email")?.Trim();
                if (string.IsNullOrWhiteSpace(call.Field("FirstName")) || string.IsNullOrWhiteSpace(call.Field("LastName")) || string.IsNullOrEmpty(email))
                    throw new ApiError("First name, last name and e-mail address are required.");
                if (!email.Contains('@'))
                    throw new ApiError("The e-mail address is not valid.");
                if (Store.FindUser(email) != null)
                    throw new ApiError("This e-mail address is already registered.");
                CheckNewPassword(call.Field("Password"), call.Field("ConfirmPassword"));
                Store.Users.Add(new JsonObject
                {
                    ["Id"] = Guid.NewGuid().ToString(),
                    ["Username"] = email,
                    ["Email"] = email,
                    ["Password"] = call.Field("Password"),
                    ["FirstName"] = call.Field("FirstName").Trim(),
                    ["LastName"] = call.Field("LastName").Trim(),
                    ["Country"] = call.Field("Country"),
                    ["City"] = call.Field("City"),
                    ["UserType"] = "Registered",
                    ["ProjectId"] = 0L,
                    ["Profile"] = "Registered",
                    ["Settings"] = new JsonArray()
                });
                return null;
            });

            Map(api, "POST", "/account/ChangePassword", Access.User, null, call =>
            {
                if (ApiStore.Text(call.User["Password"]) != call.Field("OldPassword"))
                    throw new ApiError("The current password is incorrect.");
                CheckNewPassword(call.Field("NewPassword"), call.Field("ConfirmPassword"));
                call.User["Password"] = call.Field("NewPassword");
                return null;
            });

            Map(api, "POST", "/account/AddResetRequest", Access.Public, null, call =>
            {
                var user = Store.FindUser(call.Query("username"));
                if (user == null)
                    throw new ApiError("No account was found for this username.");
                var request = new ResetRequest
                {
                    Token = ApiStore.NewToken(),
                    UserId = ApiStore.Text(user["Id"]),
                    Expires = DateTime.UtcNow + Store.ResetTokenLifetime
                };
                request.Link = $"{Url}/newPassword?resetToken={request.Token}";
                Store.ResetRequests.Add(request);
                // Stands in for the e-mail that carries the link.
                Console.WriteLine($"Password reset link for {ApiStore.Text(user["Username"])}: {request.Link}");
                return null;
            });

            Map(api, "POST", "/account/ResetPassword", Access.Public, null, call =>
            {
                var token = call.Field("ResetToken");
                var request = Store.ResetRequests.FirstOrDefault(r => token != null && r.Token == token && r.Expires > DateTime.UtcNow);
                var user = request == null ? null : Store.UserById(request.UserId);
                if (user == null)
                    throw new ApiError("This reset link is not valid or has expired.");
                CheckNewPassword(call.Field("NewPassword"), call.Field("ConfirmPassword"));
                user["Password"] = call.Field("NewPassword");
                Store.ResetRequests.RemoveAll(r => r.UserId == request.UserId);
                Store.Sessions.RemoveAll(s => s.UserId == request.UserId);
                return null;
            });

            #endregion

            #region Contact and settings

            Map(api, "POST", "/contact/ContactUs", Access.Open, null, call =>
            {
                var subject = call.Field("Subject")?.Trim();
                if (string.IsNullOrEmpty(subject) || string.IsNullOrWhiteSpace(call.Field("Text")))
                    throw new ApiError("Please enter both a subject and a message.");
                var email = ApiStore.Text(call.User?["Email"]) ?? call.Field("Email");
                var id = Store.ContactMessages.Count + 1;
                Store.ContactMessages.Add(new JsonObject
                {
                    ["Id"] = (long)id,
                    ["UserId"] = ApiStore.Text(call.User?["Id"]),
                    ["Email"] = email,
                    ["Subject"] = subject,
                    ["Text"] = call.Field("Text"),
                    ["Received"] = ApiStore.Iso(DateTime.UtcNow)
                });
                var reply = string.IsNullOrWhiteSpace(email) ? "We will get back to you soon." : $"We will reply to {email} soon.";
                return new JsonObject { ["Message"] = $"Thank you for your message \"{subject}\" (reference #{id}). {reply}" };
            });

            Map(api, "GET", "/settings/GetSettings", Access.User, null, call => call.User["Settings"].DeepClone());

            Map(api, "POST", "/settings/SaveSettings", Access.User, null, call =>
            {
                if (call.Body is not JsonArray items)
                    throw new ApiError("The settings must be a list of keys and values.");
                var settings = call.User["Settings"].AsArray();
                foreach (var item in items.OfType<JsonObject>().Where(i => !string.IsNullOrEmpty(ApiStore.Text(i["Key"]))))
                {
                    var key = ApiStore.Text(item["Key"]);
                    var existing = settings.FirstOrDefault(s => ApiStore.Text(s["Key"]) == key);
                    if (existing != null)
                        existing["Value"] = ApiStore.Text(item["Value"]);
                    else
                        settings.Add(new JsonObject { ["Key"] = key, ["Value"] = ApiStore.Text(item["Value"]) });
                }
                return null;
            });

            #endregion
        }

        #region Helpers

        /// <summary>TokenApiModel of a new session.</summary>
        private JsonObject TokenAnswer(JsonObject user, ApiSession session) => new JsonObject
        {
            ["AccessToken"] = session.AccessToken,
            ["RefreshToken"] = session.RefreshToken,
            ["UserType"] = ApiStore.Text(user["UserType"]),
            ["Issued"] = ApiStore.Iso(session.Issued),
            ["Expires"] = ApiStore.Iso(session.AccessExpires),
            ["ExpiresIn"] = (long)(session.AccessExpires - session.Issued).TotalSeconds,
            ["ProjectId"] = ApiStore.Number(user["ProjectId"]),
            ["Name"] = ApiStore.FullName(user),
            ["UserId"] = ApiStore.Text(user["Id"])
        };

        private void CheckNewPassword(string password, string confirmation)
        {
            if (password != confirmation)
                throw new ApiError("The passwords do not match.");
            var problem = Store.PasswordProblem(password);
            if (problem != null)
                throw new ApiError(problem);
        }

        #endregion
    }
}
