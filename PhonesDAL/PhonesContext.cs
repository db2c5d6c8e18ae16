using System.IO;
using PhonesDAL.Models;
using Microsoft.EntityFrameworkCore;

namespace PhonesDAL
{
    ///<summary>Context of the phone database.</summary>
    public class PhonesContext:DbContext
    {
        /// <summary>Path to the db data file.</summary>
        readonly string dbPath; 
        /// <summary>Context for the phones table of the database.</summary>
        public DbSet<Phone> Phones { get; set; } 
        /// <summary>Context for the organizations table of the database.</summary>
        public DbSet<Organization> Organizations { get; set; } 
        /// <summary>
        /// Join entity for the many-to-many link; each row pairs one phone with one organization.
        /// </summary>
        public DbSet<PhoneOrganization> PhoneOrganizations { get; set; }
        public DbSet<DataVersion> DataVersions { get; set; }

        /// <summary>
        /// Used when no path is given; the relative path resolves against the process working
        /// directory.
        /// </summary>
        public PhonesContext()
        {
            dbPath = "AppData/phones.db";
        }

        public PhonesContext(string dbPath)
        {
            this.dbPath = dbPath;
        }

        /// <summary>Configure the DbContext to use SQLite.</summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseSqlite($"Data Source={dbPath}");

        /// <summary>Configure the many to many relationship between Organization and Phone, and the key of DataVersion.</summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder) {
            // The join rows map to PhoneOrganization explicitly, so both the skip navigations and
            // the PhoneOrganizations collections stay usable.
            modelBuilder.Entity<Phone>()
            .HasMany(p => p.Organizations)
            .WithMany(o => o.Phones)
            .UsingEntity<PhoneOrganization>(
                j => j.HasOne(po => po.Organization)
                      .WithMany(o => o.PhoneOrganizations)
                      .HasForeignKey(po => po.OrganizationId),
                j => j.HasOne(po => po.Phone)
                        .WithMany(p => p.PhoneOrganizations)
                        .HasForeignKey(po => po.PhoneId),
                j => j.HasKey(po => new {po.OrganizationId, po.PhoneId}));   
            // VersionId does not follow the Id naming convention, so the key is declared here.
            modelBuilder.Entity<DataVersion>()
            .HasKey(x => x.VersionId);
        }
    }
}
