using Microsoft.EntityFrameworkCore;
using PelroRo.Models;

namespace PelroRo.Contexts.BrilaLia;

/// <summary>
/// Cards, their usage records, customers, stations, clubs and mandants. The schema is brilalia.sql
/// beside this file.
/// </summary>
public class BrilaLiaContext : DbContext
{
    /// <summary>
    /// Without options, OnConfiguring takes the connection string from the settings instead.
    /// </summary>
    public BrilaLiaContext()
    {
    }

    /// <summary>
    /// Options given here win: OnConfiguring sees IsConfigured and leaves them untouched.
    /// </summary>
    public BrilaLiaContext(DbContextOptions<BrilaLiaContext> options)
        : base(options)
    {
    }

    public virtual DbSet<Data> Datas { get; set; }

    public virtual DbSet<Card> Cards { get; set; }

    public virtual DbSet<Customer> Customers { get; set; }

    public virtual DbSet<Station> Stations { get; set; }

    public virtual DbSet<Club> Clubs { get; set; }

    public virtual DbSet<Mandant> Mandants { get; set; }

    /// <summary>
    /// The connection string ConnectionStrings:BrilaLia comes from the settings, unless options
    /// were passed in.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when options came through the constructor, so a configuration supplied by the
        // caller is never overwritten.
        if (!optionsBuilder.IsConfigured)
            optionsBuilder.UseNpgsql(AppSettings.ConnectionString("BrilaLia"));
    }

    /// <summary>
    /// Dates are "timestamp without time zone", so the local times the code writes (DateTime.Now)
    /// are stored as given.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Data>(entity =>
        {
            // Constraint names follow PostgreSQL's default "<table>_pkey".
            entity.HasKey(e => e.Id).HasName("Data_pkey");

            entity.ToTable("Data");

            // The key column is the upper-case "ID"; Npgsql quotes names, so the case must match
            // exactly.
            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.AccessDate).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Created).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Eingeloest).HasColumnType("timestamp without time zone");
            entity.Property(e => e.SoldDate).HasColumnType("timestamp without time zone");
            entity.Property(e => e.ValidDate).HasColumnType("timestamp without time zone");
            // numeric(19,2) keeps two decimals, and PostgreSQL rounds on storing: 12.345 becomes
            // 12.35. More than 17 digits before the point overflow.
            entity.Property(e => e.Discount).HasPrecision(19, 2);
            entity.Property(e => e.NewPriceValue).HasPrecision(19, 2);
            entity.Property(e => e.RestRounds).HasPrecision(19, 2);
        });

        modelBuilder.Entity<Card>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("Card_pkey");

            entity.ToTable("Card");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.ClosedDate).HasColumnType("timestamp without time zone");
            entity.Property(e => e.ConfigDate).HasColumnType("timestamp without time zone");
            // Cards are added without a customer (DataService.ChangeOrAddCardEntry).
            entity.Property(e => e.CustId).IsRequired(false);
            entity.Property(e => e.ValidFrom).HasColumnType("timestamp without time zone");
            entity.Property(e => e.ValidTill).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Played).HasPrecision(19, 2);
            entity.Property(e => e.Verfallen).HasPrecision(19, 2);
        });

        modelBuilder.Entity<Customer>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("Customer_pkey");

            entity.ToTable("Customer");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.CertificateOn).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Created).HasColumnType("timestamp without time zone");
            entity.Property(e => e.DateAdded).HasColumnType("timestamp without time zone");
        });

        modelBuilder.Entity<Station>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("Station_pkey");

            entity.ToTable("Station");

            entity.Property(e => e.Id).HasColumnName("ID");
        });

        modelBuilder.Entity<Club>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("Club_pkey");

            entity.ToTable("Club");

            entity.Property(e => e.Id).HasColumnName("ID");
        });

        modelBuilder.Entity<Mandant>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("Mandant_pkey");

            entity.ToTable("Mandant");

            entity.Property(e => e.Id).HasColumnName("ID");
            // The property cannot be called Mandant, because C# forbids a member named like its
            // class; the column keeps that name.
            entity.Property(e => e.Mandant1).HasColumnName("Mandant");
            entity.Property(e => e.GueltigkeitR).HasPrecision(19, 2);
            entity.Property(e => e.GueltigkeitV).HasPrecision(19, 2);
        });
    }
}
