/*
 * Entity Framework Core context that keeps every table of the chat flows in SQLite. Each instance
 * reads its connection string, named lorvilix, from the static Configuration, so that property has
 * to be set before the first context is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace LorviLix.Models
{
    public class lorvilixContext : DbContext
    {
        // Configuracion de la aplicacion, Program.cs la entrega al iniciar
        public static IConfiguration Configuration { get; set; }

        public DbSet<T_Variables> T_Variables { get; set; }
        public DbSet<T_Empleados> T_Empleados { get; set; }
        public DbSet<T_Asistencia> T_Asistencia { get; set; }
        public DbSet<T_Tratamientos> T_Tratamientos { get; set; }
        public DbSet<T_Tratamientos_Pasos> T_Tratamientos_Pasos { get; set; }
        public DbSet<T_Tratamientos_Usuarios> T_Tratamientos_Usuarios { get; set; }
        public DbSet<T_Tratamientos_Usuarios_Pasos> T_Tratamientos_Usuarios_Pasos { get; set; }
        public DbSet<T_Parametros> T_Parametros { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Runs for each new instance, so every context reads the current static value.
            optionsBuilder.UseSqlite(Configuration.GetConnectionString("lorvilix"));
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Carpeta bajo la que Tratamientos/Aplicar guarda las evidencias
            modelBuilder.Entity<T_Parametros>().HasData(new T_Parametros { Id = 1, Parametro = "Ruta_Evidencias_Folder_Tratamientos", Text = "Evidencias" });
        }
    }
}
