using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.Configuration;
using FavTracker.Components;
using FavTracker;
using System.ComponentModel.DataAnnotations;
using static System.Net.WebRequestMethods;
using FavTracker.Models;
using FavTracker.Services;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;

namespace FavTracker;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
		// Sert aussi _framework/blazor.web.js et les fichiers de Radzen hors de l'environnement Development.
		builder.WebHost.UseStaticWebAssets();
		// Add services to the container.
		builder.Services.AddRazorComponents().AddInteractiveServerComponents();
		builder.Services.AddHttpContextAccessor();
		// Cookie authentication is the default scheme, so Authorize attributes on pages check the
		// sign-in cookie.
		builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie(options =>
		{
			// Le formulaire de connexion est /form ; un accès refusé finit sur /Error.
			options.LoginPath = "/form";
			options.AccessDeniedPath = "/Error";
		});
		builder.Services.AddAuthorization();
	    // These services are singletons with no state of their own; each call opens its own
	    // database context.
	    builder.Services.AddSingleton<UserService>();
	    // UserState is scoped, so each circuit or request gets its own instance.
	    builder.Services.AddScoped<UserState>();
	    // La session des pages est gardée par AuthProvider dans le stockage local du navigateur.
	    builder.Services.AddBlazoredLocalStorage();
	    builder.Services.AddScoped<AuthenticationStateProvider, AuthProvider>();
	    // Les pages appellent l'API ; son adresse est le réglage ApiUrl.
	    builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.Configuration["ApiUrl"] ?? "http://localhost:5166/api/") });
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
		// AuthManagement : le formulaire /form connecte l'utilisateur auprès de l'API et garde la session dans le cookie.
		app.MapPost("/AuthManagement", async ([FromForm] string? Pseudo, [FromForm] string? Password, [FromForm] string? ReturnUrl, HttpContext context, UserState state, AuthenticationStateProvider auth) =>
		{
			UserAndJwt? uj = await state.Authenticate(Pseudo, Password);
			if (uj == null)
			{
				// Un mauvais mot de passe finit sur la page /Error.
				return Results.LocalRedirect("/Error");
			}
			await context.SignInAsync(((AuthProvider)auth).GenerateClaimsPrincipal(uj.User!, uj.Token!));
			return Results.LocalRedirect(string.IsNullOrEmpty(ReturnUrl) ? "/" : ReturnUrl);
		});
		// Le cookie ne s'efface que par une requête : /logout passe par ici puis y revient.
		app.MapGet("/AuthManagement/logout", async (HttpContext context) =>
		{
			await context.SignOutAsync();
			return Results.LocalRedirect("/logout");
		});
        app.Run();
	}
}
