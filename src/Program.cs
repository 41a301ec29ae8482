using LorviLix.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();

var app = builder.Build();
app.MapControllers();

// Los controladores crean su propio contexto, que lee la cadena de conexion de esta configuracion
lorvilixContext.Configuration = app.Configuration;
new lorvilixContext().Database.EnsureCreated();

app.Run();
