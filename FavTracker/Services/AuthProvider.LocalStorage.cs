using Blazored.LocalStorage;

namespace FavTracker.Services
{
    /// <summary>
    /// La session est gardée dans le stockage local du navigateur (clé "session").
    /// </summary>
    public partial class AuthProvider(ILocalStorageService localStorage);
}
