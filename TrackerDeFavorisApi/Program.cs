using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using TrackerDeFavorisApi.Models;
using TrackerDeFavorisApi.Services;

var builder = WebApplication.CreateBuilder(args);

// Les champs sont écrits aussi : la paire (film, message) de GetFilmDetails est un ValueTuple.
builder.Services.AddControllers().AddJsonOptions(options => options.JsonSerializerOptions.IncludeFields = true);
// BaseContext choisit lui-même SQLite (Base.db) dans son OnConfiguring.
builder.Services.AddDbContext<BaseContext>();
builder.Services.AddSingleton<JwtService>();
builder.Services.AddSingleton<OmdbService>();
// Accepte les jetons écrits par JwtService.GenerateToken : même émetteur, même audience, même clé JWTKey.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
{
    options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = "localhost:5166",
        ValidAudience = "localhost:5166",
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(builder.Configuration["JWTKey"] ?? ""))
    };
});
builder.Services.AddAuthorization();

var app = builder.Build();

// La base est créée au démarrage si elle n'existe pas encore.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<BaseContext>().Database.EnsureCreated();
    // La table des illustrations que FavTracker lit et vide (FavTrackerContext.illustrations) dans cette même base.
    scope.ServiceProvider.GetRequiredService<BaseContext>().Database.ExecuteSqlRaw("CREATE TABLE IF NOT EXISTS illustrations (FilmId INTEGER NOT NULL, url TEXT)");
}

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
