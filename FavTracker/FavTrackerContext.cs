using FavTracker.Models;
using Microsoft.EntityFrameworkCore;

namespace FavTracker
{
    /// <summary>
    /// La base de l'API (Base.db, tables User, Film et Favorite), lue directement par les services du site.
    /// Son chemin est la variable d'environnement DB_PATH ; par défaut, celle de l'API démarrée dans son dossier.
    /// </summary>
    public class FavTrackerContext : DbContext
    {
        public DbSet<Film> films { get; set; }
        public DbSet<User> users { get; set; }
        public DbSet<Illustration> illustrations { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            string path = Environment.GetEnvironmentVariable("DB_PATH") ?? "../TrackerDeFavorisApi/Base.db";
            options.UseSqlite($"Data Source={path}");
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Les membres que seules les classes du site ont ne sont pas enregistrés.
            modelBuilder.Entity<User>().ToTable("User").Ignore(u => u.LastConnexion).Ignore(u => u.NumberConnexion)
                .HasMany(u => u.Favorites).WithOne().HasForeignKey(f => f.UserId);
            modelBuilder.Entity<Film>().ToTable("Film").Ignore(f => f.Director).Ignore(f => f.Actor).Ignore(f => f.Genre)
                .Ignore(f => f.Rated).Ignore(f => f.Runtime).Ignore(f => f.Language).Ignore(f => f.Awards)
                .Ignore(f => f.Country).Ignore(f => f.tenantId).Ignore(f => f.illustration);
            modelBuilder.Entity<Favorite>().ToTable("Favorite");
            modelBuilder.Entity<Illustration>().HasNoKey();
        }

        public async Task<List<Favorite>> getUserFavorites(User user) => await getUserFavorites(user.Id);

        public async Task<List<Favorite>> getUserFavorites(int userId)
            => await Set<Favorite>().Where(f => f.UserId == userId).ToListAsync();

        public async Task<List<Favorite>> getFilmFavorites(int filmId)
            => await Set<Favorite>().Where(f => f.FilmId == filmId).ToListAsync();

        public async Task<bool> isFavorite(User user, int filmId) => await getRow(user, filmId) != null;

        public async Task<Favorite?> getRow(User user, int filmId)
            => await Set<Favorite>().FirstOrDefaultAsync(f => f.UserId == user.Id && f.FilmId == filmId);

        // Comme la recherche d'OMDb, la casse n'y compte pas.
        public async Task<List<Film>> getFilms(string title) => await films.Where(f => f.Title.ToLower().Contains(title.ToLower())).ToListAsync();

        public async Task<List<Film>> getFilms() => await films.ToListAsync();

        public async Task<List<User>> GetUserList() => await users.Include(u => u.Favorites).ToListAsync();

        public async Task<List<User>> GetByPseudo(string? pseudo) => await users.Where(u => u.Pseudo == pseudo).ToListAsync();
    }
}
