using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using LorviLix.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

// El contexto lee la configuracion de la ultima aplicacion iniciada: las clases de prueba van una tras otra
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorviLix.Tests
{
    // El servicio real, con un archivo SQLite propio para cada clase de prueba
    public class App : WebApplicationFactory<Program>
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("lorvilix").FullName;
        private HttpClient Client;

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:lorvilix", "Data Source=" + Path.Combine(Folder, "lorvilix.db"));
        }

        // Envia la respuesta como la plataforma de chat, con value y text iguales salvo que se de otro text
        public async Task<JsonNode> Post(string action, int status, string answer = null, string user = "ana@example.com", object files = null, string text = null)
        {
            Client ??= CreateClient();
            HttpResponseMessage response = await Client.PostAsJsonAsync("api/" + action, new { status, username = user, chatusername = "c1", value = answer, text = text ?? answer, files });
            response.EnsureSuccessStatusCode();
            return JsonNode.Parse(await response.Content.ReadAsStringAsync());
        }

        public lorvilixContext Db()
        {
            Client ??= CreateClient();
            return new lorvilixContext();
        }

        public T_Empleados AddEmpleado(string numero, string nombre = "Ana", string correo = "ana@example.com")
        {
            using lorvilixContext db = Db();
            T_Empleados empleado = new T_Empleados { Numero_Empleado = numero, Nombre = nombre, Correo = correo, Telefono = "1", Direccion = "2", Numero_Emergencia = "3", Nombre_Emergencia = "4" };
            db.T_Empleados.Add(empleado);
            db.SaveChanges();
            return empleado;
        }

        public static int Status(JsonNode reply) => (int)reply["parameters"]["status"];

        public static string Text(JsonNode reply) => string.Join("\n", reply["answers"].AsArray().Select(a => (string)a["text"]?["text"]));
    }
}
