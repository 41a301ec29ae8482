/*
 * Drives the attendance flows over HTTP, one post per step, sending back each time the status the
 * previous reply returned. Registrar takes the entry or exit choice, then the employee number
 * through a password input, and stores one T_Asistencia row. The report flow takes an employee
 * number, a start date, an end date and an output format. All three facts share one database, so
 * each adds its own employee number and avoids depending on rows the others write.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using LorviLix.Models;
using Xunit;
using static LorviLix.Tests.App;

namespace LorviLix.Tests
{
    /// <summary>
    /// The class fixture builds one App, and so one SQLite file, for all facts in this class.
    /// </summary>
    public class AsistenciaTests : IClassFixture<App>
    {
        private readonly App App;
        public AsistenciaTests(App app) => App = app;

        [Fact]
        public async Task Registrar_Entrada_Guarda_El_Registro_Y_Saluda()
        {
            T_Empleados empleado = App.AddEmpleado("A1", "Marta");

            // Step 1 carries the Entrada or Salida choice; the reply moves to step 2 and asks for
            // the number through a password input.
            JsonNode reply = await App.Post("Asistencia/Registrar", 1, "Entrada");
            Assert.Equal(2, Status(reply));
            Assert.NotNull(reply["question"]["input"]["password"]);

            // A2 is not involved here: A1 matches the stored Numero_Empleado, and the greeting
            // uses that row's Nombre, Marta.
            reply = await App.Post("Asistencia/Registrar", 2, "A1");
            Assert.Equal(3, Status(reply));
            Assert.StartsWith("Hola Marta su entrada", Text(reply));
            using var db = App.Db();
            // Single also fails unless exactly one row exists for this employee; Tipo 1 marks an
            // entry.
            Assert.Equal(1, db.T_Asistencia.Single(u => u.Empleado_Id == empleado.Id).Tipo);

            // La opcion "Si" llega en value, sin text
            reply = await App.Post("Asistencia/Registrar", 3, "Si", text: "");
            // Answering Si sends the flow back to step 1.
            Assert.Equal(1, Status(reply));
        }

        [Fact]
        public async Task Reporte_Lista_Los_Registros_Del_Rango_En_Linea_Y_En_Csv()
        {
            T_Empleados empleado = App.AddEmpleado("A2");
            // The first two records fall on March 1, inside the range; the third, two days later,
            // has to be left out.
            DateTime entrada = new DateTime(2026, 3, 1, 8, 0, 0), salida = new DateTime(2026, 3, 1, 17, 0, 0);
            using (var db = App.Db())
            {
                db.T_Asistencia.AddRange(
                    new T_Asistencia { Empleado_Id = empleado.Id, Fecha_Ingreso = entrada, Tipo = 1 },
                    new T_Asistencia { Empleado_Id = empleado.Id, Fecha_Ingreso = salida, Tipo = 2 },
                    new T_Asistencia { Empleado_Id = empleado.Id, Fecha_Ingreso = entrada.AddDays(2), Tipo = 1 });
                db.SaveChanges();
            }
            await App.Post("Asistencia/Reporte_Rango_Fechas", 1, "A2");
            await App.Post("Asistencia/Reporte_Rango_Fechas", 2, "2026-03-01");
            // Start and end are both 2026-03-01, yet the 8:00 and 17:00 records must still be
            // listed, so the end date has to cover the whole day; status 4 asks for the format.
            Assert.Equal(4, Status(await App.Post("Asistencia/Reporte_Rango_Fechas", 3, "2026-03-01")));

            string text = Text(await App.Post("Asistencia/Reporte_Rango_Fechas", 4, "En linea"));
            // Each line is the DateTime in the current culture, then Entrada or Salida and a <br>
            // break, with the entry before the exit.
            Assert.Contains(entrada + " Entrada<br>" + salida + " Salida<br>", text);
            Assert.DoesNotContain(entrada.AddDays(2).ToString(), text);

            // The CSV arrives as the second answer; its content is base64 in the JSON, hence the
            // decode below.
            JsonNode file = (await App.Post("Asistencia/Reporte_Rango_Fechas", 4, "Csv"))["answers"][1]["file"];
            Assert.Equal("Registros.csv", (string)file["fileName"]);
            string csv = Encoding.UTF8.GetString(Convert.FromBase64String((string)file["content"]));
            // TrimStart drops a byte order mark if the text starts with one, and rows are split on
            // Environment.NewLine.
            Assert.Equal(new[] { entrada + " Entrada", salida + " Salida" }, csv.TrimStart('\uFEFF').Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public async Task Numero_Desconocido_Y_Rango_Sin_Registros()
        {
            App.AddEmpleado("A3");
            using var db = App.Db();
            // Counted first because the shared database can already hold rows from the other
            // facts.
            int registros = db.T_Asistencia.Count();
            await App.Post("Asistencia/Registrar", 1, "Salida", "luis@example.com");
            // X9 matches no employee: the reply stays at step 2 to ask again and no row is added,
            // as the count check below shows.
            JsonNode reply = await App.Post("Asistencia/Registrar", 2, "X9", "luis@example.com");
            Assert.Equal(2, Status(reply));
            Assert.StartsWith("No se encontro el numero de empleado", Text(reply));
            Assert.Equal(registros, db.T_Asistencia.Count());

            await App.Post("Asistencia/Reporte_Rango_Fechas", 1, "A3", "luis@example.com");
            await App.Post("Asistencia/Reporte_Rango_Fechas", 2, "2025-01-01", "luis@example.com");
            // Employee A3 has no attendance rows at all, so this January range is empty.
            await App.Post("Asistencia/Reporte_Rango_Fechas", 3, "2025-01-31", "luis@example.com");
            reply = await App.Post("Asistencia/Reporte_Rango_Fechas", 4, "En linea", "luis@example.com");
            // An empty result answers with status 6 and a not-found text.
            Assert.Equal(6, Status(reply));
            Assert.StartsWith("No se encontro ningun registro", Text(reply));
        }
    }
}
