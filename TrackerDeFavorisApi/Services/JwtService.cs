using TrackerDeFavorisApi.Models;
using Microsoft.IdentityModel.Tokens;
using System.Text;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace TrackerDeFavorisApi.Services;

/// <summary>
/// La classe JwtService sert à générer un JWT pour chaque utilisateur quand il s'authentifie.
/// </summary>
public class JwtService
{
    public string JwtKey { get; }

    /// <summary>
    /// Le constructeur de JwtService récupère la clé JWTKey dans les variables d’environnement et le stocke dans la propriété JwtKey.
    /// </summary>
    public JwtService(IConfiguration configuration)
    {
        // JwtKey is null when the "JWTKey" setting is absent, and GenerateToken would then throw when it
        // encodes the key.
        JwtKey = configuration["JWTKey"];
    }

/// <summary>
/// Génère un jeton JWT basé un jeton d'accés (JwtSecurityToken) pour l'utilisateur.
/// </summary>
/// <param name="id">ID de l'utilisateur.</param>
/// <param name="nom">Pseudo de l'utilisateur.</param>
/// <param name="role">Rôle de l'utilisateur.</param>
/// <param name="JwtKey">Clé de l'environnement.</param>
    public static string GenerateToken(int id, string nom, Role role, string JwtKey)
    {
        // "Id" is a custom claim name, so readers must look it up by that exact string. The role
        // claim holds the enum name, "Admin" or "User".
        var claims = new[]
        {
            new Claim("Id", id.ToString()),
            new Claim(ClaimTypes.Name, nom),
            new Claim(ClaimTypes.Role, role.ToString())
        };

        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(JwtKey));
        var creds = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);

        // Issuer and audience are fixed strings, so token validation must expect these same
        // values.
        var token = new JwtSecurityToken(
            issuer: "localhost:5166",
            audience: "localhost:5166",
            claims: claims,
            expires: DateTime.Now.AddMinutes(3000),
            signingCredentials: creds
        );
        return new JwtSecurityTokenHandler().WriteToken(token);
    }
}
