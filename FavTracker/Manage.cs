using FavTracker.Models;
using System.Security.Claims;

namespace FavTracker
{
    /// <summary>
    /// L'utilisateur connecté par le cookie et le chemin courant, pour les composants.
    /// </summary>
    public static class Manage
    {
        // HttpContextAccessor garde le contexte de la requête courante (ou du circuit) quelle que soit l'instance.
        private static readonly HttpContextAccessor accessor = new();

        public static string Path => accessor.HttpContext?.Request.Path ?? "/";

        /// <summary>
        /// L'utilisateur du cookie (relu en base par son pseudo) et le jeton de l'API qu'il porte.
        /// </summary>
        public static UserAndJwt ActualUser()
        {
            ClaimsPrincipal? principal = accessor.HttpContext?.User;
            string? token = principal?.FindFirst("Token")?.Value;
            if (token == null)
            {
                return new UserAndJwt();
            }
            string? pseudo = principal!.Identity?.Name;
            using FavTrackerContext context = new FavTrackerContext();
            return new UserAndJwt(context.users.FirstOrDefault(u => u.Pseudo == pseudo)!, token);
        }
    }
}
