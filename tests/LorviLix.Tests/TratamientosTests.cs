/*
 * Runs the treatment flow from start to end: pick a treatment, pick a pending step, confirm it,
 * and upload a file when the step asks for evidence. Hasta_La_Evidencia seeds an employee, a
 * treatment with two steps and an evidence root inside the fixture's temporary folder, then drives
 * the flow to step 4. Each fact then sends step 4 with a file and checks what was stored. A saved
 * file is expected under the evidence root, then the user name, the run Id, the run step Id and
 * the file name.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using LorviLix.Models;
using Xunit;
using static LorviLix.Tests.App;

namespace LorviLix.Tests
{
    public class TratamientosTests : IClassFixture<App>
    {
        private readonly App App;
        private readonly string Evidencias;

        public TratamientosTests(App app)
        {
            App = app;
            // Used as the evidence root, so written files stay inside the fixture's temporary
            // folder.
            Evidencias = Path.Combine(app.Folder, "Evidencias");
        }

        /// <summary>
        /// Reads the value or the text of every option in the reply's question list.
        /// </summary>
        private static string[] Opciones(JsonNode reply, string campo) => reply["question"]["list"]["options"].AsArray().Select(o => (string)o[campo]).ToArray();

        // Un tratamiento con un paso sin evidencia y otro que la pide, recorrido hasta que se pide el archivo
        private async Task<T_Tratamientos_Usuarios> Hasta_La_Evidencia(string user)
        {
            // The employee's Correo equals the user name the posts go out as; the unknown user in
            // the second fact has no such employee and gets status -1.
            App.AddEmpleado("T-" + user, correo: user);
            using var db = App.Db();
            // Overwrites the seeded evidence folder setting; the change is saved by the
            // SaveChanges below.
            db.T_Parametros.Single(u => u.Parametro == "Ruta_Evidencias_Folder_Tratamientos").Text = Evidencias;
            // The user name in Name keeps the two facts' treatments apart in the shared database.
            T_Tratamientos tratamiento = new T_Tratamientos { Name = "Relajante " + user, Welcome_Message = "Bienvenido", Closing_Message = "Gracias" };
            db.T_Tratamientos.Add(tratamiento);
            db.SaveChanges();
            T_Tratamientos_Pasos preparar = new T_Tratamientos_Pasos { Tratamiento_Id = tratamiento.Id, Name = "Preparar" };
            // Only this step has Evidencia 1; its option text adds the Description in parentheses,
            // giving Masaje (espalda).
            T_Tratamientos_Pasos masaje = new T_Tratamientos_Pasos { Tratamiento_Id = tratamiento.Id, Name = "Masaje", Description = "espalda", Evidencia = 1, Evidencia_Mensaje = "Foto" };
            db.T_Tratamientos_Pasos.AddRange(preparar, masaje);
            db.SaveChanges();

            // Step 0 lists treatments with their Id as the option value.
            Assert.Contains(tratamiento.Id.ToString(), Opciones(await App.Post("Tratamientos/Aplicar", 0, null, user), "value"));
            JsonNode reply = await App.Post("Tratamientos/Aplicar", 1, tratamiento.Id.ToString(), user);
            Assert.Equal(new[] { "Preparar", "Masaje (espalda)" }, Opciones(reply, "text"));
            await App.Post("Tratamientos/Aplicar", 2, preparar.Id.ToString(), user);
            // Confirming Preparar, which needs no evidence, leaves Masaje as the only pending
            // option.
            reply = await App.Post("Tratamientos/Aplicar", 3, "Confirmar", user);
            Assert.Equal(new[] { masaje.Id.ToString() }, Opciones(reply, "value"));
            await App.Post("Tratamientos/Aplicar", 2, masaje.Id.ToString(), user);
            // Confirming the evidence step moves to status 4, where the file is expected.
            reply = await App.Post("Tratamientos/Aplicar", 3, "Confirmar", user);
            Assert.Equal(4, Status(reply));
            // This query runs after the posts, so it finds the run the flow created; Single also
            // checks there is only one.
            return db.T_Tratamientos_Usuarios.Single(u => u.Tratamiento_Id == tratamiento.Id);
        }

        [Fact]
        public async Task Aplicar_Guarda_La_Evidencia_Y_Termina_El_Tratamiento()
        {
            T_Tratamientos_Usuarios corrida = await Hasta_La_Evidencia("ana@example.com");
            // Files go out as a filename and a byte array, which the JSON body carries as base64.
            JsonNode reply = await App.Post("Tratamientos/Aplicar", 4, null, "ana@example.com", new[] { new { filename = "foto.txt", content = Encoding.UTF8.GetBytes("evidencia") } });
            Assert.Equal(5, Status(reply));
            // The finishing text ends with the treatment's Closing_Message, Gracias.
            Assert.Contains("Se ha finalizado el tratamiento<br><br>Gracias", Text(reply));

            using var db = App.Db();
            T_Tratamientos_Usuarios_Pasos[] pasos = db.T_Tratamientos_Usuarios_Pasos.Where(u => u.Tratamiento_Usuario_Id == corrida.Id).OrderBy(u => u.Id).ToArray();
            Assert.All(pasos, p => Assert.Equal(1, p.Status));
            // Ordered by Id, the second row is the Masaje step; Evidencia_Ruta keeps the file name
            // only.
            Assert.Equal("foto.txt", pasos[1].Evidencia_Ruta);
            Assert.Equal("evidencia", File.ReadAllText(Path.Combine(Evidencias, "ana@example.com", corrida.Id.ToString(), pasos[1].Id.ToString(), "foto.txt")));
            Assert.NotNull(db.T_Tratamientos_Usuarios.Single(u => u.Id == corrida.Id).End_Date);

            // La opcion "Si" llega en value, sin text
            reply = await App.Post("Tratamientos/Aplicar", 5, "Si", "ana@example.com", text: "");
            // Si at step 5 starts the flow over at step 1.
            Assert.Equal(1, Status(reply));
        }

        [Fact]
        public async Task Usuario_Desconocido_Confirmacion_Erronea_Y_Archivo_Invalido()
        {
            Assert.Equal(-1, Status(await App.Post("Tratamientos/Aplicar", 0, null, "nadie@example.com")));

            await Hasta_La_Evidencia("luis@example.com");
            // Any answer other than Confirmar at step 3 repeats the question with a single
            // Confirmar option.
            JsonNode reply = await App.Post("Tratamientos/Aplicar", 3, "Otro", "luis@example.com");
            Assert.Equal(3, Status(reply));
            Assert.Equal(new[] { "Confirmar" }, Opciones(reply, "value"));

            // A file named .. gets status -1 and a general error text.
            reply = await App.Post("Tratamientos/Aplicar", 4, null, "luis@example.com", new[] { new { filename = "..", content = Encoding.UTF8.GetBytes("x") } });
            Assert.Equal(-1, Status(reply));
            Assert.StartsWith("Ocurrio un error general", Text(reply));
            // The user's evidence folder was never created, so nothing was written for this
            // upload.
            Assert.False(Directory.Exists(Path.Combine(Evidencias, "luis@example.com")));
        }
    }
}
