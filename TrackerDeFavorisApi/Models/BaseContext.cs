using Microsoft.EntityFrameworkCore;

namespace TrackerDeFavorisApi.Models;

/// <summary>
/// Classe s'occupant de la gestion de la base de donnée (utilisateurs, films et favoris).
/// </summary>
public class BaseContext : DbContext
{
    public DbSet<User> User { get; set; }
    public DbSet<Film> Film { get; set; }
    public DbSet<Favorite> Favorite { get; set; }

    public BaseContext(DbContextOptions<BaseContext> options): base(options) {}

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // The path is relative, so Base.db is resolved against the process working directory.
        options.UseSqlite($"Data Source=Base.db");
    }
    
}
