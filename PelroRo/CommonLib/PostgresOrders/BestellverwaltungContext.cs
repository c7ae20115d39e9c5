/*
 * Maps three PostgreSQL tables (Kunde, Kundenauftrag and StandardBank) to entity sets for Entity
 * Framework Core through the Npgsql provider. A context built without options gets its connection
 * string from the application settings in OnConfiguring. A context given options uses those
 * options as they are. OnModelCreating states the database schema the entities must match: exact
 * column names, lengths, numeric precision, timestamp types, defaults filled in by the database,
 * unique indexes, and a one-to-one link whose StandardBank key is also its foreign key.
 */
using Microsoft.EntityFrameworkCore;

namespace CommonLib.PostgresOrders;

public class BestellverwaltungContext : DbContext
{
    /// <summary>
    /// With this constructor the options are empty, so OnConfiguring picks Npgsql and the settings
    /// connection string.
    /// </summary>
    public BestellverwaltungContext()
    {
    }

    /// <summary>
    /// When these options already select a provider, IsConfigured is true and OnConfiguring changes
    /// nothing.
    /// </summary>
    public BestellverwaltungContext(DbContextOptions<BestellverwaltungContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// The property names do not decide table names; each table is set with ToTable in
    /// OnModelCreating.
    /// </summary>
    public virtual DbSet<Kunde> Kunden { get; set; }

    public virtual DbSet<Kundenauftrag> Kundenauftrag { get; set; }

    public virtual DbSet<StandardBank> StandardBank { get; set; }

    /// <summary>
    /// The connection string ConnectionStrings:Bestellverwaltung comes from the settings, unless
    /// options were passed in.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The settings lookup runs for each context instance created without options.
        if (!optionsBuilder.IsConfigured)
            optionsBuilder.UseNpgsql(PelroRo.Contexts.AppSettings.ConnectionString("Bestellverwaltung"));
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Kunde>(entity =>
        {
            // Names the primary-key constraint as it exists in the database, and migrations
            // generated from this model use that name.
            entity.HasKey(e => e.Id).HasName("Kunde_pkey");

            entity.ToTable("Kunde");

            // Two Kunde rows cannot share a KundenNr; inserting a duplicate makes SaveChanges
            // throw when PostgreSQL rejects it.
            entity.HasIndex(e => e.KundenNr, "idKundenNr").IsUnique();

            // Npgsql quotes identifiers, and quoted PostgreSQL names are case-sensitive, so each
            // HasColumnName must match the stored casing exactly (ID, not Id).
            entity.Property(e => e.Id).HasColumnName("ID");
            // A plain "character varying" with no length is unbounded, unlike the varchar(255)
            // columns. The SQL default only applies when EF leaves the column out of the INSERT,
            // which it does when the property still holds its CLR default.
            entity.Property(e => e.Art)
                .HasDefaultValueSql("'Privat'::character varying")
                .HasColumnType("character varying");
            entity.Property(e => e.ArtAlias)
                .HasDefaultValueSql("'Privat'::character varying")
                .HasMaxLength(255);
            entity.Property(e => e.Besuchsdatum).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Branche).HasMaxLength(255);
            // The database supplies this numeric default when an insert leaves the column out.
            entity.Property(e => e.Dgvnr)
                .HasDefaultValueSql("24568")
                .HasColumnName("DGVNr");
            entity.Property(e => e.EdvDienstleister).HasMaxLength(255);
            entity.Property(e => e.Email).HasMaxLength(255);
            entity.Property(e => e.Fax).HasMaxLength(255);
            entity.Property(e => e.Firma).HasMaxLength(255);
            // For flags like this, EF sends nothing when the value is false, and the database
            // default fills in false.
            entity.Property(e => e.PrinoLin).HasDefaultValueSql("false");
            entity.Property(e => e.Homepage).HasMaxLength(255);
            entity.Property(e => e.Kontakt).HasMaxLength(255);
            entity.Property(e => e.FenroLin).HasDefaultValueSql("false");
            entity.Property(e => e.FenroLinFlexi).HasDefaultValueSql("false");
            entity.Property(e => e.Kundentyp)
                .HasDefaultValueSql("'G'::character varying")
                .HasColumnType("character varying");
            entity.Property(e => e.Land).HasMaxLength(255);
            entity.Property(e => e.Leser)
                .HasDefaultValueSql("NULL::character varying")
                .HasMaxLength(255);
            entity.Property(e => e.Lland)
                .HasMaxLength(255)
                .HasColumnName("LLand");
            entity.Property(e => e.Lname1)
                .HasMaxLength(255)
                .HasColumnName("LName1");
            entity.Property(e => e.Lname2)
                .HasMaxLength(255)
                .HasColumnName("LName2");
            entity.Property(e => e.Lort)
                .HasMaxLength(255)
                .HasColumnName("LOrt");
            entity.Property(e => e.Lplz)
                .HasMaxLength(255)
                .HasColumnName("LPlz");
            entity.Property(e => e.Lstrasse)
                .HasMaxLength(255)
                .HasColumnName("LStrasse");
            entity.Property(e => e.Medium)
                .HasDefaultValueSql("NULL::character varying")
                .HasMaxLength(255);
            entity.Property(e => e.MitgliedsId)
                .HasMaxLength(255)
                .HasColumnName("MitgliedsID");
            entity.Property(e => e.Mobil).HasMaxLength(255);
            // now() is evaluated only on insert. An update leaves Modified as stored unless the
            // code sets it.
            entity.Property(e => e.Modified)
                .HasDefaultValueSql("now()")
                .HasColumnType("timestamp without time zone");
            entity.Property(e => e.Name).HasMaxLength(255);
            entity.Property(e => e.Ort).HasMaxLength(255);
            entity.Property(e => e.PlatzreifeAm).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Plz).HasMaxLength(255);
            // Maps to numeric(19,2), so PostgreSQL rounds to two places: 12.345 is stored as
            // 12.35.
            entity.Property(e => e.Provision).HasPrecision(19, 2);
            entity.Property(e => e.Remail)
                .HasMaxLength(255)
                .HasColumnName("REmail");
            entity.Property(e => e.Remail2)
                .HasMaxLength(255)
                .HasColumnName("REmail2");
            entity.Property(e => e.Rfax)
                .HasMaxLength(255)
                .HasColumnName("RFax");
            entity.Property(e => e.Rfirma)
                .HasMaxLength(255)
                .HasColumnName("RFirma");
            entity.Property(e => e.Rort)
                .HasMaxLength(255)
                .HasColumnName("ROrt");
            entity.Property(e => e.Rplz)
                .HasMaxLength(255)
                .HasColumnName("RPlz");
            entity.Property(e => e.Rstrasse)
                .HasMaxLength(255)
                .HasColumnName("RStrasse");
            entity.Property(e => e.Rtelefon)
                .HasMaxLength(255)
                .HasColumnName("RTelefon");
            entity.Property(e => e.Softversion).HasMaxLength(255);
            entity.Property(e => e.Strasse).HasMaxLength(255);
            entity.Property(e => e.Telefon).HasMaxLength(255);
            entity.Property(e => e.TourNr).HasDefaultValueSql("0");
            entity.Property(e => e.Vorname).HasMaxLength(255);
        });

        modelBuilder.Entity<Kundenauftrag>(entity =>
        {
            // The key is left to EF's default generation, so the database assigns ID on insert,
            // unlike StandardBank below.
            entity.HasKey(e => e.Id).HasName("Kundenauftrag_pkey");

            entity.ToTable("Kundenauftrag");

            entity.Property(e => e.Id).HasColumnName("ID");
            entity.Property(e => e.Abrechnungsart)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Privat'::character varying");
            entity.Property(e => e.Antwort).HasMaxLength(255);
            // Renamed only, because the database column uses an upper-case ID suffix.
            entity.Property(e => e.ArtikelId).HasColumnName("ArtikelID");
            entity.Property(e => e.Artikeltyp)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Karte'::character varying");
            // A timestamp without time zone stores no offset, so the stored value carries no zone.
            entity.Property(e => e.Auftragsdatum).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Auftragsstatus)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Offen'::character varying");
            entity.Property(e => e.BankId).HasColumnName("BankID");
            entity.Property(e => e.BestellNr).HasColumnType("character varying");
            entity.Property(e => e.DtausErstellt)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Nein'::character varying");
            // Email here is a flag column named EMail, defaulting to false, unlike the text Email
            // on Kunde.
            entity.Property(e => e.Email)
                .HasDefaultValueSql("false")
                .HasColumnName("EMail");
            entity.Property(e => e.Extras)
                .HasMaxLength(255)
                .HasDefaultValueSql("''::character varying");
            // PostgreSQL rejects a value longer than 25 characters with an error on save instead
            // of truncating it.
            entity.Property(e => e.GutscheinCode).HasMaxLength(25);
            entity.Property(e => e.GutscheinWert).HasPrecision(19, 2);
            entity.Property(e => e.Kartentyp).HasMaxLength(255);
            entity.Property(e => e.KontaktPer)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Internet'::character varying");
            // Money columns like this default to 0.00 in the database and keep two decimals,
            // matching Rabatt, Pfand and Provision.
            entity.Property(e => e.Kreditgebuehr)
                .HasPrecision(19, 2)
                .HasDefaultValueSql("0.00");
            entity.Property(e => e.Lieferschein).HasMaxLength(255);
            entity.Property(e => e.LieferscheinDatum).HasColumnType("timestamp without time zone");
            entity.Property(e => e.LieferscheinErstellt)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Nein'::character varying");
            entity.Property(e => e.Pfand)
                .HasPrecision(19, 2)
                .HasDefaultValueSql("0.00");
            // An order row inserted without a Position gets 1 from the database.
            entity.Property(e => e.Position).HasDefaultValueSql("1");
            entity.Property(e => e.PreisJeKarte)
                .HasPrecision(19, 2)
                .HasDefaultValueSql("0.00");
            entity.Property(e => e.Provision)
                .HasPrecision(19, 2)
                .HasDefaultValueSql("0.00");
            entity.Property(e => e.Rabatt)
                .HasPrecision(19, 2)
                .HasDefaultValueSql("0.00");
            entity.Property(e => e.RabattJeKarte).HasPrecision(19, 2);
            entity.Property(e => e.Rechnung).HasMaxLength(255);
            entity.Property(e => e.RechnungErstellt)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Nein'::character varying");
            entity.Property(e => e.RechnungsDatum).HasColumnType("timestamp without time zone");
            entity.Property(e => e.Rechnungswert).HasPrecision(19, 2);
            entity.Property(e => e.Runden).HasDefaultValueSql("0");
            entity.Property(e => e.Sonderleistung)
                .HasMaxLength(255)
                .HasDefaultValueSql("'Pfand'::character varying");
            entity.Property(e => e.SummeArtikelBrutto).HasPrecision(19, 2);
            // Capped at 50 characters, shorter than most text columns here.
            entity.Property(e => e.VorgangsNr).HasMaxLength(50);
            entity.Property(e => e.Ze)
                .HasMaxLength(255)
                .HasColumnName("ZE");
        });

        modelBuilder.Entity<StandardBank>(entity =>
        {
            entity.HasKey(e => e.Id).HasName("StandardBank_pkey");

            entity.ToTable("StandardBank");

            entity.HasIndex(e => e.KundenNr, "idKnr").IsUnique();

            // The key is never generated: the caller must set Id, because it is also the foreign
            // key to the principal row of the one-to-one link configured below.
            entity.Property(e => e.Id)
                .ValueGeneratedNever()
                .HasColumnName("ID");
            entity.Property(e => e.Bank).HasMaxLength(255);
            entity.Property(e => e.BankCode).HasMaxLength(25);
            entity.Property(e => e.Bic)
                .HasColumnType("character varying")
                .HasColumnName("BIC");
            entity.Property(e => e.CardNumber).HasMaxLength(25);
            entity.Property(e => e.Code).HasMaxLength(5);
            entity.Property(e => e.Counter).HasDefaultValueSql("0");
            // timestamp(6) keeps microsecond precision, and the database fills Created with now()
            // on insert.
            entity.Property(e => e.Created)
                .HasDefaultValueSql("now()")
                .HasColumnType("timestamp(6) without time zone");
            entity.Property(e => e.CreditCard).HasMaxLength(25);
            entity.Property(e => e.Iban)
                .HasColumnType("character varying")
                .HasColumnName("IBAN");
            // At most two characters; an insert without a value gets 'B' from the database.
            entity.Property(e => e.KindOf)
                .HasMaxLength(2)
                .HasDefaultValueSql("'B'::character varying");
            entity.Property(e => e.Konto).HasMaxLength(25);
            entity.Property(e => e.Mandatsref).HasMaxLength(255);
            entity.Property(e => e.Modified)
                .HasDefaultValueSql("now()")
                .HasColumnType("timestamp(6) without time zone");
            entity.Property(e => e.Owner).HasMaxLength(255);

            // One-to-one sharing the key: StandardBank.Id references the principal's key, so each
            // principal has at most one StandardBank row. ClientSetNull only acts on tracked
            // entities. The database constraint does not cascade, so deleting a principal that a
            // StandardBank row still points at is refused by PostgreSQL.
            entity.HasOne(d => d.IdNavigation).WithOne(p => p.StandardBank)
                .HasForeignKey<StandardBank>(d => d.Id)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("StandardBank_ID_fkey");
        });
    }
}
