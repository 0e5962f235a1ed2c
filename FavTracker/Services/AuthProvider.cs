/*
 * Keeps the signed-in session for Blazor authorization. Login stores the user and token as JSON
 * under the "session" key in local storage and announces the new state; Logout removes that key
 * and announces an anonymous state. GetAuthenticationStateAsync and IsConnected both go through
 * GetUserAndJwt, which reads that key first and falls back to the cookie user from
 * Manage.ActualUser.
 */
using FavTracker.Models;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;

namespace FavTracker.Services
{
    public partial class AuthProvider : AuthenticationStateProvider
    {
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            UserAndJwt? uj = await GetUserAndJwt();
            if (uj is not null)
            {
                return new AuthenticationState(GenerateClaimsPrincipal(uj.User, uj.Token));
            }

            // new() builds a principal with no authenticated identity, so authorization treats the
            // visitor as signed out.
            return new AuthenticationState(new());
        }

        /// <summary>
        /// Passing the "Bearer" authentication type makes the identity count as authenticated; the
        /// role claim holds the enum name, such as "Admin".
        /// </summary>
        public ClaimsPrincipal GenerateClaimsPrincipal(User user, string token)
        {
            return new ClaimsPrincipal(
                    new ClaimsIdentity(new List<Claim>()
                    {
                        new Claim(ClaimTypes.Name, user.Pseudo),
                        new Claim(ClaimTypes.Role, user.Role.ToString()),
                        new Claim("Token", token)
                    }, "Bearer"
                )
            );
        }


        public async Task Login(User user, string token)
        {
            // GetUserAndJwt reads this same JSON shape back from the same key.
            string str = JsonSerializer.Serialize(new UserAndJwt() { Token = token, User = user });
            await localStorage.SetItemAsStringAsync("session", str);
            NotifyAuthenticationStateChanged(
                Task.FromResult(new AuthenticationState(GenerateClaimsPrincipal(user, token)))
            );
        }

        public async Task Logout()
        {
            await localStorage.RemoveItemAsync("session");
            NotifyAuthenticationStateChanged(
                Task.FromResult(new AuthenticationState(new()))
            );
        }

        public async Task<bool> IsConnected()
        {
            return await GetUserAndJwt() != null;
        }

        public async Task<UserAndJwt?> GetUserAndJwt()
        {
            string? str = await localStorage.GetItemAsStringAsync("session");
            if (str != null)
            {
                UserAndJwt? uj = JsonSerializer.Deserialize<UserAndJwt>(str);
                if (uj != null)
                {
                    return uj;
                }
            }
            // Sans session ici, l'utilisateur connecté par le cookie (formulaire /form).
            UserAndJwt cookie = Manage.ActualUser();
            // The cookie user counts only when it carries a non-empty token; otherwise null, so
            // IsConnected returns false.
            return cookie.Valide() ? cookie : null;
        }
    }
}
