using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.Configuration;
using FavTracker.Components;
using FavTracker;
using System.ComponentModel.DataAnnotations;
using static System.Net.WebRequestMethods;
using FavTracker.Models;

namespace FavTracker;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
		// Add services to the container.
		builder.Services.AddRazorComponents().AddInteractiveServerComponents();
		builder.Services.AddHttpContextAccessor();
		// Cookie authentication is the default scheme, so Authorize attributes on pages check the
		// sign-in cookie.
		builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();
		builder.Services.AddAuthorization();
	    // These services are singletons with no state of their own; each call opens its own
	    // database context.
	    builder.Services.AddSingleton<UserService>();
	    // AuthenticatorService is scoped, so each circuit or request gets its own instance.
	    builder.Services.AddScoped<AuthenticatorService>();
        builder.Services.AddSingleton<FavoriteService>();
        builder.Services.AddSingleton<FilmService>();
        builder.Services.AddSingleton<OmdbService>();
		var app = builder.Build();
		app.UseExceptionHandler("/Error");
		app.UseStaticFiles();
		// Authentication must run before authorization so the user is known when access rules are
		// checked.
		app.UseAuthentication();
		app.UseAuthorization();
		// Antiforgery validation pairs with the AntiforgeryToken placed in the posted forms.
		app.UseAntiforgery();
		app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
        app.Run();
	}
}
