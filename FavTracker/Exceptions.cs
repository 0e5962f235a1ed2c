namespace FavTracker
{
    // Les erreurs que lèvent les services ; la page /Error les reconnaît par leur nom complet.

    public class UtilisateurNonValide() : Exception("L'utilisateur n'est pas valide (pas de jeton).");

    public class UserNotFilled() : Exception("L'utilisateur n'est pas renseigné.");

    public class FavoriteDoesntExist() : Exception("Ce film n'est pas dans les favoris.");

    public class UserDontExist() : Exception("Cet utilisateur n'existe pas.");

    public class InsufficientPermissions(string? pseudo, string action) : Exception($"{pseudo} n'a pas le droit de faire : {action}.");

    public class WrongOrNotGivenPseudo() : Exception("Le nom d'utilisateur doit comporter entre 3 et 64 caractères.");

    public class WrongOrNotGivenPassword() : Exception("Mot de passe incorrect ou absent.");

    public class WrongUserRole() : Exception("Ce rôle n'existe pas.");

    public class FiredHimSelf() : Exception("Un administrateur ne peut pas supprimer son propre compte.");

    public class OmdbMoviesDontExist() : Exception("OMDb ne connaît aucun film de ce titre.");

    public class FilmAlreadyExist() : Exception("Ce film est déjà enregistré.");

    public class AccessDeniedException() : Exception("Accès refusé.")
    {
        /// <summary>
        /// Les chemins dont l'affichage sur /Error signifie un accès refusé.
        /// </summary>
        public static readonly List<string> AccessDeniedPaths = new();
    }
}
