using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using TrackerDeFavorisApi.Models;
using TrackerDeFavorisApi.Services;

namespace TrackerDeFavoris.Repository;

/// <summary>
/// La classe UserRepository lit et écrit les utilisateurs dans la base (BaseContext) pour UserController.
/// </summary>
public class UserRepository
{
    /// <summary>
    /// Le contexte s'ouvre seul : BaseContext choisit SQLite (Base.db) dans son OnConfiguring.
    /// </summary>
    private readonly BaseContext context = new BaseContext(new DbContextOptions<BaseContext>());

    public async Task<List<UserWoPassword>> GetUsers()
        => await context.User.Select(u => new UserWoPassword(u)).ToListAsync();

    public async Task<ActionResult<UserWoPassword>> GetUser(int id)
        => Found(await context.User.FindAsync(id));

    public async Task<ActionResult<UserWoPassword>> GetUser(string name)
        => Found(await context.User.FirstOrDefaultAsync(u => u.Pseudo == name));

    /// <summary>
    /// Les utilisateurs dont le pseudo contient le texte donné.
    /// </summary>
    public async Task<ActionResult<UserWoPassword>> GetSearchUsers(string name)
        => new OkObjectResult(await context.User.Where(u => u.Pseudo.Contains(name)).Select(u => new UserWoPassword(u)).ToListAsync());

    /// <summary>
    /// Crée un utilisateur ordinaire ; un pseudo déjà pris est refusé (409).
    /// </summary>
    public async Task<ActionResult<User>> Register(UserInfo ui)
    {
        if (await context.User.AnyAsync(u => u.Pseudo == ui.Pseudo))
        {
            return new ConflictObjectResult("Ce pseudo est déjà utilisé.");
        }
        User user = new User(ui.Pseudo, ui.Password);
        context.User.Add(user);
        await context.SaveChangesAsync();
        return user;
    }

    /// <summary>
    /// Un pseudo inconnu ou un mauvais mot de passe est refusé (401) ; sinon l'utilisateur et son JWT.
    /// </summary>
    public async Task<ActionResult<UserAndJwt>> Login(UserInfo ui)
    {
        User? user = await context.User.FirstOrDefaultAsync(u => u.Pseudo == ui.Pseudo);
        if (user == null || user.Password != ui.Password)
        {
            return new UnauthorizedObjectResult("Pseudo ou mot de passe incorrect.");
        }
        // La clé JWT est la variable d'environnement JWTKey, comme pour JwtService.
        return new UserAndJwt(user, JwtService.GenerateToken(user.Id, user.Pseudo, user.Role, Environment.GetEnvironmentVariable("JWTKey")));
    }

    public async Task<ActionResult<User>> UpdateUser(int id, UserUpdate userUpdate)
    {
        User? user = await context.User.FindAsync(id);
        if (user == null)
        {
            return new NotFoundResult();
        }
        user.Pseudo = userUpdate.Pseudo;
        user.Password = userUpdate.Password;
        user.Role = userUpdate.Role;
        await context.SaveChangesAsync();
        return user;
    }

    public async Task<bool> DeleteUser(int id)
        => await context.User.Where(u => u.Id == id).ExecuteDeleteAsync() > 0;

    private static ActionResult<UserWoPassword> Found(User? user)
        => user == null ? new NotFoundResult() : new UserWoPassword(user);
}
