/*
 * Serves user management over HTTP under api/User, with most actions creating a new UserRepository
 * and returning its result unchanged. The class-level Authorize requires a signed-in caller by
 * default, register and login opt out with AllowAnonymous, and listing, fetching by id, updating
 * and deleting also require the Admin role.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TrackerDeFavorisApi.Models;
using TrackerDeFavoris.Repository;

namespace TrackerDeFavorisApi.Controllers;

[Authorize]
[Route("api/[controller]")]
[ApiController]
public class UserController : ControllerBase
{
    [HttpGet]
    [Authorize(Roles = nameof(Role.Admin))]
    public async Task<List<UserWoPassword>> GetUsers() => await new UserRepository().GetUsers();

    [HttpGet("admin")]
    [Authorize(Roles = nameof(Role.Admin))]
    public IEnumerable<string> GetAdminUsers() => new[] { "john", "larry", "jude" };

    [HttpGet("{id}")]
    [Authorize(Roles = nameof(Role.Admin))]
    public async Task<ActionResult<UserWoPassword>> GetUser(int id)
        => await new UserRepository().GetUser(id);

    [HttpGet("find/{name}")]
    [Authorize]
    public async Task<ActionResult<UserWoPassword>> GetUserByName(string name)
        => await new UserRepository().GetUser(name);

    [HttpGet("search/{name}")]
    [Authorize]
    public async Task<ActionResult<UserWoPassword>> GetUsersByName(string name)
        => await new UserRepository().GetSearchUsers(name);

    [HttpPost("register")]
    [AllowAnonymous]
    public async Task<ActionResult<User>> PostRegister(UserInfo ui)
        => await new UserRepository().Register(ui);

    [HttpPost("login")]
    [AllowAnonymous]
    public async Task<ActionResult<UserAndJwt>> PostLogin(UserInfo ui)
        => await new UserRepository().Login(ui);

    [HttpPut("{id}")]
    [Authorize(Roles = nameof(Role.Admin))]
    public async Task<ActionResult<User>> Put(int id, UserUpdate userUpdate)
        => await new UserRepository().UpdateUser(id, userUpdate);

    [HttpDelete("{id}")]
    [Authorize(Roles = nameof(Role.Admin))]
    public async Task<IActionResult> DeleteUser(int id)
        => await new UserRepository().DeleteUser(id) ? Ok() : NotFound();
}
