using Microsoft.EntityFrameworkCore;
using PelroRo.ModelsVerwaltung;

namespace PelroRo.Contexts.Golfverwaltung;

/// <summary>
/// The mandants (card programmes) of the clubs. The schema is golfverwaltung.sql beside this file.
/// </summary>
public class GolfverwaltungContext : DbContext
{
    public GolfverwaltungContext()
    {
    }

    public GolfverwaltungContext(DbContextOptions<GolfverwaltungContext> options)
        : base(options)
    {
    }

    public virtual DbSet<Mandant> Mandants { get; set; }

    /// <summary>
    /// The connection string ConnectionStrings:Golfverwaltung comes from the settings, unless
    /// options were passed in.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
            optionsBuilder.UseNpgsql(AppSettings.ConnectionString("Golfverwaltung"));
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Mandant>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("Mandant_pkey");

            entity.ToTable("Mandant");

            entity.Property(e => e.Id).HasColumnName("ID");
            // Only the mandant rows are read; the customer behind OrderId is not part of this
            // model.
            entity.Ignore(e => e.Order);
        });
    }
}
