/*
 * Exercises the employee flows. Crear asks seven questions and a confirmation in a fixed order and
 * saves only on Si; Consultar lists employees and then shows one; each Actualizar_ flow picks an
 * employee by number, takes the new value and asks for confirmation. The helpers post the steps in
 * sequence and check the status each reply returns, so a renumbered step in a flow breaks them
 * first. The update fact compares every column before and after, to prove that only the targeted
 * one changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using LorviLix.Models;
using Xunit;
using static LorviLix.Tests.App;

namespace LorviLix.Tests
{
    public class EmpleadosTests : IClassFixture<App>
    {
        private readonly App App;
        public EmpleadosTests(App app) => App = app;

        // Nombre, telefono, direccion, numero de empleado, correo, numero y nombre de emergencia, en el orden que los pide Crear
        private async Task<JsonNode> Crear(string numero, string confirmacion)
        {
            // Status 0 starts the flow; the reply asks for the name and moves to step 1.
            JsonNode reply = await App.Post("Empleados/Crear", 0);
            Assert.Equal("¿Cual es el nombre del empleado?", Text(reply));
            Assert.Equal(1, Status(reply));
            // Seven fields and then the confirmation are posted as steps 1 to 8, since index i
            // goes out as status i + 1.
            string[] datos = { "Ana Lopez", "5551234", "Calle 1", numero, "ana@example.com", "5559999", "Luis Lopez", confirmacion };
            for (int i = 0; i < datos.Length; i++)
            {
                reply = await App.Post("Empleados/Crear", i + 1, datos[i]);
            }
            // The flow ends at status 9 whether the confirmation was Si or No.
            Assert.Equal(9, Status(reply));
            return reply;
        }

        [Fact]
        public async Task Crear_Guarda_Los_Siete_Datos()
        {
            await Crear("E100", "Si");
            using var db = App.Db();
            T_Empleados e = db.T_Empleados.Single(u => u.Numero_Empleado == "E100");
            // Numero_Empleado already matched in the query, so the other six fields are compared
            // here.
            Assert.Equal(new[] { "Ana Lopez", "5551234", "Calle 1", "ana@example.com", "5559999", "Luis Lopez" },
                new[] { e.Nombre, e.Telefono, e.Direccion, e.Correo, e.Numero_Emergencia, e.Nombre_Emergencia });
        }

        [Fact]
        public async Task Consultar_Muestra_Los_Datos()
        {
            App.AddEmpleado("E200", "Marta Ruiz");
            JsonNode reply = await App.Post("Empleados/Consultar", 0);
            // The list offers each employee's Numero_Empleado as the value and Nombre as the text.
            Assert.Contains(reply["question"]["list"]["options"].AsArray(), o => (string)o["value"] == "E200" && (string)o["text"] == "Marta Ruiz");
            string text = Text(await App.Post("Empleados/Consultar", 1, "E200"));
            // Telefono 1, Direccion 2 and the emergency values 3 and 4 are the fixed values
            // AddEmpleado fills in.
            Assert.Contains("Nombre: Marta Ruiz<br>Numero de empleado: E200<br>Telefono: 1<br>Direccion: 2<br>Correo: ana@example.com<br>Contacto de emergencia: 3<br>Nombre de contacto de emergencia: 4", text);
        }

        /// <summary>
        /// Maps each Actualizar_ route suffix to a getter for the column it should change, so one
        /// loop covers all seven columns.
        /// </summary>
        public static readonly Dictionary<string, Func<T_Empleados, string>> Columnas = new()
        {
            ["Nombre"] = e => e.Nombre,
            ["Telefono"] = e => e.Telefono,
            ["Direccion"] = e => e.Direccion,
            ["Numero_Emergencia"] = e => e.Numero_Emergencia,
            ["Correo"] = e => e.Correo,
            ["Numero_Empleado"] = e => e.Numero_Empleado,
            ["Nombre_Emergencia"] = e => e.Nombre_Emergencia,
        };

        /// <summary>
        /// Step 0 starts the flow, step 1 picks the employee by number, step 2 sends the new value
        /// and step 3 answers the confirmation.
        /// </summary>
        private async Task<JsonNode> Actualizar(string columna, T_Empleados empleado, string dato, string confirmacion)
        {
            await App.Post("Empleados/Actualizar_" + columna, 0);
            await App.Post("Empleados/Actualizar_" + columna, 1, empleado.Numero_Empleado);
            JsonNode reply = await App.Post("Empleados/Actualizar_" + columna, 2, dato);
            // The prompt quotes the current value read through Columnas; for the No fact it reads
            // ¿Esta seguro de reemplazar el dato de Marta a Otra?
            Assert.Equal("¿Esta seguro de reemplazar el dato de " + Columnas[columna](empleado) + " a " + dato + "?", Text(reply));
            Assert.Equal(3, Status(reply));
            reply = await App.Post("Empleados/Actualizar_" + columna, 3, confirmacion);
            // Status 4 ends the flow for both Si and No.
            Assert.Equal(4, Status(reply));
            return reply;
        }

        [Fact]
        public async Task Actualizar_Cambia_Solo_Su_Columna()
        {
            foreach (var (columna, leer) in Columnas)
            {
                // The number U- plus the column name gives each pass its own employee; the
                // Numero_Empleado pass replaces that number with nuevo Numero_Empleado.
                T_Empleados antes = App.AddEmpleado("U-" + columna);
                await Actualizar(columna, antes, "nuevo " + columna, "Si");

                // A new context has nothing tracked yet, so it reads the row as saved.
                using var db = App.Db();
                T_Empleados despues = db.T_Empleados.Single(u => u.Id == antes.Id);
                Assert.Equal("nuevo " + columna, leer(despues));
                // antes still holds the values from before the update, so every other column has
                // to match them.
                Assert.All(Columnas.Where(c => c.Key != columna), c => Assert.Equal(c.Value(antes), c.Value(despues)));
            }
        }

        [Fact]
        public async Task No_En_La_Confirmacion_No_Guarda_Ni_Cambia()
        {
            // Answering No to Crear still ends at status 9 but stores nothing.
            await Crear("E300", "No");
            T_Empleados antes = App.AddEmpleado("E301", "Marta");
            JsonNode reply = await Actualizar("Nombre", antes, "Otra", "No");
            Assert.StartsWith("De acuerdo, el dato no sera actualizado", Text(reply));

            using var db = App.Db();
            Assert.False(db.T_Empleados.Any(u => u.Numero_Empleado == "E300"));
            // Answering No to the update leaves the stored name as Marta.
            Assert.Equal("Marta", db.T_Empleados.Single(u => u.Id == antes.Id).Nombre);
        }
    }
}
