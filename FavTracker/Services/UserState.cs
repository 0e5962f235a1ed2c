using FavTracker.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Json;

namespace FavTracker.Services
{
    /// <summary>
    /// La session de l'utilisateur pour les pages : connexion auprès de l'API, gardée par AuthProvider.
    /// </summary>
    public class UserState(HttpClient client, AuthenticationStateProvider auth, NavigationManager nav)
    {
        private AuthProvider Provider => (AuthProvider)auth;

        /// <summary>
        /// Demande à l'API (POST User/login) l'utilisateur et son jeton ; null si elle refuse.
        /// </summary>
        public async Task<UserAndJwt?> Authenticate(string? pseudo, string? password)
        {
            HttpResponseMessage response = await client.PostAsJsonAsync("User/login", new UserInfo(pseudo, password));
            return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<UserAndJwt>() : null;
        }

        /// <summary>
        /// Connecte l'utilisateur et garde la session ; faux si l'API refuse.
        /// </summary>
        public async Task<bool> Login(string? pseudo, string? password)
        {
            UserAndJwt? uj = await Authenticate(pseudo, password);
            if (uj == null)
            {
                return false;
            }
            await Provider.Login(uj.User!, uj.Token!);
            return true;
        }

        /// <summary>
        /// La session d'AuthProvider, ou à défaut celle du cookie.
        /// </summary>
        public async Task<UserAndJwt?> GetUserAndJwt() => await Provider.GetUserAndJwt();

        /// <summary>
        /// Termine la session où qu'elle soit tenue ; le cookie s'efface par AuthManagement/logout.
        /// </summary>
        public async Task Logout()
        {
            await Provider.Logout();
            if (Manage.ActualUser().Valide())
            {
                nav.NavigateTo("AuthManagement/logout", forceLoad: true);
            }
        }
    }
}
