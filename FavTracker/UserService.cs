/*
 * Handles user accounts: admin-only reads, listing, role changes and deletion, plus login,
 * registration and lookup by pseudo. Admin operations check Valide() and then Role.Admin, throwing
 * InsufficientPermissions for other roles. UserChangeRole writes the role directly in the database
 * and then reads the user back through getUser.
 */
using System;
using Microsoft.EntityFrameworkCore;
using FavTracker.Models;

using FavTracker;

public class UserService
{
	public async Task<User> getUser(UserAndJwt user, int id)
	{
		if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		// Non-admins are refused even when id is their own.
		if (user.User.Role is Role.Admin)
		{
			await using FavTrackerContext context = new FavTrackerContext();
			User? rep = await context.users.Where(u => u.Id == id).FirstOrDefaultAsync();
			if (rep == null)
			{
				throw new UserDontExist();
			}
			await context.DisposeAsync();
			return rep;
		}
		throw new InsufficientPermissions(user.User.Pseudo, "getUser to an other user");
	}
	public async Task<List<User>> UserList(UserAndJwt user)
	{
		if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		if(user.User == null)
		{
			throw new UtilisateurNonValide();
		}
		if (user.User.Role is Role.Admin)
		{
			FavTrackerContext context = new FavTrackerContext();
			List<User> rep = await context.GetUserList();
			await context.DisposeAsync();
			return rep;
		}
		throw new InsufficientPermissions(user.User.Pseudo, "getUserList");
	}
	public async Task<UserAndJwt> UserLogin(UserInfo ui)
	{
		await using FavTrackerContext context = new FavTrackerContext();
		// SingleOrDefault throws if several users share the pseudo; none gives UserDontExist.
		User? user = (await context.GetByPseudo(ui.Pseudo)).SingleOrDefault();
		if (user == null)
		{
			throw new UserDontExist();
		}
		// CheckPassword receives the given password; the login result is built only after this call
		// returns.
		user.CheckPassword(ui.Password);
		return new UserAndJwt(user);
	}
	public async Task<User> UserRegister(UserInfo ui)
	{
		if (ui.Pseudo == null)
		{
			throw new WrongOrNotGivenPseudo();
		}
		// Bounds are inclusive: a pseudo of 3 to 64 characters passes, so a 2-character one is
		// rejected; a password must be 8 to 32 characters.
		if (ui.Pseudo.Length is > 64 or < 3)
		{
			throw new WrongOrNotGivenPseudo();
		}
		if (ui.Password == null)
		{
			throw new WrongOrNotGivenPassword();
		}
		if (ui.Password.Length is > 32 or < 8)
		{
			throw new WrongOrNotGivenPassword();
		}
		FavTrackerContext context = new FavTrackerContext();
		User user = new User(ui);
		context.Add(user);
		await context.SaveChangesAsync();
		context.DisposeAsync();
		return user;
	}
	public async Task<User> UserChangeRole(UserAndJwt user, int userId, Role role)
	{
		if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		if(user.User == null)
		{
			throw new UtilisateurNonValide();
		}
		if (user.User.Role is Role.Admin)
		{
			// IsDefined rejects values cast from integers outside Role's named members, such as
			// (Role)99.
			if (!Enum.IsDefined(role))
			{
				throw new WrongUserRole();
			}
			await using FavTrackerContext context = new FavTrackerContext();
			// ExecuteUpdateAsync issues one UPDATE without loading the user and returns the
			// affected row count, so 0 means no user has userId.
			int rep = await context.users.Where(u => u.Id == userId).ExecuteUpdateAsync(s => s.SetProperty(u => u.Role, role));
			if (rep == 0)
			{
				throw new UserDontExist();
			}
			await context.DisposeAsync();
			// Reading the user back through getUser repeats the admin check in a new context and
			// returns the stored role.
			return await getUser(user,userId);
		}
		throw new InsufficientPermissions(user.User.Pseudo, "getUser to an other user");
	}
	public async Task UserDelete(UserAndJwt admin, User user)
	{
		await using FavTrackerContext context = new FavTrackerContext();
		// Existence is checked before the caller, so an invalid caller asking for a missing id
		// gets UserDontExist, not UtilisateurNonValide.
		User? u = await context.users.Where(u => u.Id == user.Id).SingleOrDefaultAsync();
		if (u == null)
		{
			throw new UserDontExist();
		}
		if (!admin.Valide())
		{
			throw new UtilisateurNonValide();
		}
		if (admin.User.Role is not Role.Admin)
		{
			throw new InsufficientPermissions(admin.User.Pseudo, "removeUser");
		}
		// Ids are compared, so an admin cannot delete their own account.
		if (admin.User.Id == user.Id)
		{
			throw new FiredHimSelf();
		}
		context.Remove(u);
		await context.SaveChangesAsync();
		await context.DisposeAsync();
	}
	public async Task<int?> GetUserIdByPseudo(UserAndJwt util, string name)
	{
		// An invalid caller gets null instead of an exception, the same result as an unknown
		// pseudo.
		if(!util.Valide())
		{
			return null;
		}
		await using FavTrackerContext context = new FavTrackerContext();
		var users = await context.GetByPseudo(name);
		if (users.Any())
		{
			// When several users share the pseudo, the first match's Id is returned.
			return users.First().Id;
		}
		return null;
	}
}
