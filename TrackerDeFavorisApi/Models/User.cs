using System.ComponentModel.DataAnnotations.Schema;

namespace TrackerDeFavorisApi.Models;

/// <summary>
/// La class User regroupe les champs Pseudo, Password et Role nécessaires pour créer un objet User représentant un utilisateur existant.
/// </summary>
public class User
{
    public string Pseudo { get; set; }
    public string Password { get; set; }
    public int Id { get; set; }
    public Role Role { get; set; }

    /// <summary>
    /// The two-argument form always creates an ordinary User.
    /// </summary>
    public User(string pseudo, string password): this(pseudo, password, Role.User){}

    public User(string pseudo, string password, Role role)
    {
        Pseudo = pseudo;
        Password = password;
        Role = role;
    }

    public override string ToString()
    {
        return $"Id : {Id}, Pseudo : {Pseudo}, Role : {Role}";
    }
}

/// <summary>
/// La class UserAndJwt regroupe les champs User et Token pour créer un objet regroupant un User et un JWT.
/// </summary>
public class UserAndJwt
{
/// <summary>
/// User here is the full entity, Password included. UserWoPassword is the variant without it.
/// </summary>
public UserAndJwt(User user, string token)
{
    User = user;
    Token = token;
}

public User User { get; set; }
public string Token { get; set; }
}

/// <summary>
/// La class UserInfo regroupe les champs Pseudo et Password pour créer un modèle d’ User
/// </summary>
public class UserInfo
{
    public string Pseudo { get; set; }
    public string Password { get; set; }

    public UserInfo(string pseudo, string password)
    {
        Pseudo = pseudo;
        Password = password;
    }
}

/// <summary>
/// La class UserUpdate hérite de UserInfo et ajoute le champ Role.
/// </summary>
public class UserUpdate : UserInfo
{
    /// <summary>
    /// Carrying Role lets an update change the user's role along with the credentials.
    /// </summary>
    public Role Role { get; set; }
        public UserUpdate(string pseudo, string password, Role role) : base(pseudo, password)
        {
            Role = role;
        }
}

/// <summary>
/// La class UserWoPassword regroupe les champs Pseudo, Id et Role pour créer un objet User qui ne comporte pas le champ password pour rester confidentiel, à renvoyer dans les fonctions GET principlment.
/// </summary>
public class UserWoPassword
{
    public string Pseudo { get; set; }
    public int Id { get; set; }
    public Role Role { get; set; }

    /// <summary>
    /// Only Pseudo, Id and Role are copied, so Password never travels through this type.
    /// </summary>
    public UserWoPassword(User user)
    {
        Pseudo = user.Pseudo;
        Id = user.Id;
        Role = user.Role;
    }

    public override string ToString()
    {
        return $"Id : {Id}, Pseudo : {Pseudo}, Role : {Role}";
    }
}
