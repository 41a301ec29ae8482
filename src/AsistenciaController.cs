/*
 * Two POST endpoints each run a multi-step chat dialogue as a state machine. The client sends the
 * step it has reached in Body.Status and its answer in Body.Value. Each reply returns the messages
 * to show, the next step in Parameters.Status and the next question (an option list, a password
 * input or a date input). Answers that later requests need are upserted into T_Variables rows
 * keyed by user, chat, flow name and variable name, and saved before the reply. Registrar records
 * an entry or exit for an employee number, and Reporte_Rango_Fechas lists one employee's records
 * in a date range, either inline or as a file.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using LorviLix.Models;
using Return = LorviLix.Classes.Return;
using Message = LorviLix.Classes.Return.Message;
using System.Text;

namespace LorviLix.Controllers
{
    /// <summary>
    /// The [controller] and [action] tokens make each method reachable at api/Asistencia/ followed
    /// by the method name, and every call constructs its own lorvilixContext, so no state survives
    /// between requests except database rows.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class AsistenciaController : ControllerBase
    {
        /// <summary>
        /// Steps run 0, 1, 2, 3, and at step 3 a "Si" answer loops back to step 1; the type picked
        /// at step 1 must be persisted because step 2 arrives as a separate request with only the
        /// employee number in Body.Value.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Registrar([FromBody] LorviLix.Classes.Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            // Collects the chat messages returned in Response.Answers for this single request.
            List<Message> Messages = new List<Message>();
            List<Return.Entry._List._Options> OptionList = new List<Return.Entry._List._Options>();
            Return Response = new Return() {};
            // Used as the Flow column so this dialogue's stored variables never collide with the
            // report flow's variables for the same user and chat.
            const string VariableName = "Asistencia_Registrar";

            // Body.Status is expected to be the Parameters.Status value of the previous reply; 0
            // starts the dialogue.
            switch (Body.Status)
            {
                case 0:
                    // Step 0 stores nothing; the option Value ("Entrada" or "Salida") is what
                    // returns as Body.Value at step 1, while Text with the emoji is only what is
                    // displayed.
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es el tipo de registro?"}});
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){Status = 1};
                    Response.Question = new Return.Entry()
                    {
                        List = new Return.Entry._List()
                        {
                            Options = new List<Return.Entry._List._Options>(){new Return.Entry._List._Options(){Value = "Entrada", Text = "Entrada 📥"}, new Return.Entry._List._Options(){Value = "Salida", Text = "Salida 📤"} }
                        }
                    };
                    return Ok(Response);
                case 1:
                    // Upsert by user, chat, flow and name, so repeating the dialogue overwrites
                    // the earlier "Tipo" row instead of adding another; if several match,
                    // FirstOrDefaultAsync takes one.
                    T_Variables VariableTipo = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Tipo").FirstOrDefaultAsync();
                    if (VariableTipo == null) {
                        VariableTipo = new T_Variables()
                        {
                            User = Body.Username,
                            Chat = Body.Chatusername,
                            Flow = VariableName,
                            Name = "Tipo",
                            Text = Body.Value
                        };
                        // Add only tracks the row; the insert happens at the SaveChangesAsync call
                        // below.
                        db.T_Variables.Add(VariableTipo);
                    }
                    else {
                        // Body.Value is stored as sent; text other than "Entrada" or "Salida" is
                        // also saved and later maps to Type 0.
                        VariableTipo.Text = Body.Value;
                    }

                    // Must be saved now because step 2 runs in a new request and reads this value
                    // back from the database.
                    await db.SaveChangesAsync();

                    Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es el tu numero de empleado?"}});
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){ Status = 2 };
                    // The employee number is requested through a password-type input with an empty
                    // placeholder.
                    Response.Question = new Return.Entry(){Input = new Return.Entry._Input(){Password = new Return.Entry._Input._Password {Placeholder = ""} }};
                    return Ok(Response);
                case 2:
                    // Employee match is plain equality between Numero_Empleado and the raw
                    // Body.Value string.
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();
                    // Unknown number: nothing is written, and the reply keeps Status 2 so the next
                    // answer re-enters this same step.
                    if (Empleado == null) {
                        Messages.Add(new Message(){Text = new Message._Text(){Text = "No se encontro el numero de empleado, intente de nuevo porfavor"}});
                        Response.Answers = Messages;
                        Response.Parameters = new Return.Options(){ Status = 2 };
                        Response.Question = new Return.Entry(){Input = new Return.Entry._Input(){Password = new Return.Entry._Input._Password {Placeholder = ""} }};
                        return Ok(Response);
                    }

                    // Reads back the type saved at step 1 for this user, chat and flow.
                    T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Tipo").FirstOrDefaultAsync();

                    // Attendance type codes: 1 for "Entrada", 2 for "Salida", and 0 stays when the
                    // stored text matches neither; the report flow decodes the same codes.
                    int Type = 0;

                    if (Variable.Text == "Entrada")
                    {
                        Type = 1;
                    }
                    else if (Variable.Text == "Salida")
                    {
                        Type = 2;
                    }

                    // The timestamp is the server's local clock at the moment of this request.
                    T_Asistencia Registro = new T_Asistencia()
                    {
                        Empleado_Id = Empleado.Id,
                        Fecha_Ingreso = DateTime.Now,
                        Tipo = Type
                    };

                    db.T_Asistencia.Add(Registro);
                    // One save commits the attendance row.
                    await db.SaveChangesAsync();

                    // DateTime.Now is read again here for the message, formatted by the current
                    // culture; e.g. stored "Salida" produces "... su salida a las ...". "<br>" is
                    // used as the line break, as in the other messages.
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "Hola " + Empleado.Nombre + " su "+  Variable.Text.ToLower()+" a las "+ DateTime.Now +" fue registrado de forma exitosa✅<br><br>¿Le gustaria realizar otro registro?"}});
                    Response.Answers = Messages;
                    // Status 3 routes the Si/No answer below.
                    Response.Parameters = new Return.Options(){Status = 3};
                    Response.Question = new Return.Entry(){List = new Return.Entry._List(){Options = new List<Return.Entry._List._Options>(){new Return.Entry._List._Options(){Value = "Si"}, new Return.Entry._List._Options(){Value = "No"} }}};
                    return Ok(Response);
                case 3:
                    // Exact, case-sensitive match: only "Si" continues, and any other value ends
                    // the dialogue.
                    switch (Body.Value)
                    {
                        case "Si":
                            // Repeats the step 0 question but returns Status 1 directly, so the
                            // next answer overwrites the stored "Tipo".
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es el tipo de registro?"}});
                            Response.Answers = Messages;
                            Response.Parameters = new Return.Options(){Status = 1};
                            Response.Question = new Return.Entry()
                            {
                                List = new Return.Entry._List()
                                {
                                    Options = new List<Return.Entry._List._Options>(){new Return.Entry._List._Options(){Value = "Entrada", Text = "Entrada 📥"}, new Return.Entry._List._Options(){Value = "Salida", Text = "Salida 📤"} }
                                }
                            };
                            return Ok(Response);
                        default:
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "Flujo finalizado, puede comenzar de nuevo"}});
                            Response.Answers = Messages;
                            // -1 signals the end of the flow; no Question is set on this reply.
                            Response.Parameters = new Return.Options(){ Status = -1 };
                            return Ok(Response);
                    }
                // Any unhandled step number, negative ones included, ends the flow the same way.
                default:
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "Flujo finalizado, puede comenzar de nuevo"}});
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){ Status = -1 };
                    return Ok(Response);
            }
        }

        /// <summary>
        /// Steps: 0 lists employees; 1 saves the chosen employee and asks the start date; 2 saves
        /// it and asks the end date; 3 saves it and asks the format; 4 builds the report; 6 repeats
        /// or ends. No reply ever sends Status 5, and a 5 would fall into the default branch.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Reporte_Rango_Fechas([FromBody] LorviLix.Classes.Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<Message> Messages = new List<Message>();
            List<Return.Entry._List._Options> OptionList = new List<Return.Entry._List._Options>();
            Return Response = new Return() {};
            // Flow name that scopes the "Empleado", "Fecha_Inicial" and "Fecha_Final" variables to
            // this dialogue.
            const string VariableName = "Asistencia_Reporte_Rango_Fechas";

            switch (Body.Status)
            {
                case 0: //Pregunta cual es el empleado a reportar
                    //Consigue la lista de empleados
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();

                    //Crea las opciones de selección
                    foreach (T_Empleados EmpleadoRegistro in Empleados) {
                        // Each option's Value is the employee number that step 1 looks up, while
                        // the name is only displayed; the list is sorted by name.
                        OptionList.Add(new Return.Entry._List._Options(){Value = EmpleadoRegistro.Numero_Empleado, Text = EmpleadoRegistro.Nombre});
                    }

                    //Envia el primer mensaje
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es el empleado que buscas consultar?"}});
                    Response.Answers = Messages;
                    // Status 1 sends the selected employee number to the next step.
                    Response.Parameters = new Return.Options(){Status = 1};
                    Response.Question = new Return.Entry(){List = new Return.Entry._List(){Options = OptionList}};
                    return Ok(Response);
                case 1:
                    //Consigue el empleado
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                    //Obtiene la variable de empleado
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Empleado").FirstOrDefaultAsync();
                    // Stores the employee's Id, not the employee number, in the numeric Number
                    // column; step 4 looks the employee up by this Id.
                    if (VariableEmpleado == null) {
                        VariableEmpleado = new T_Variables()
                        {
                            User = Body.Username,
                            Chat = Body.Chatusername,
                            Flow = VariableName,
                            Name = "Empleado",
                            Number = Empleado.Id,
                        };
                        db.T_Variables.Add(VariableEmpleado);
                    }
                    else {
                        // Overwrites the employee from a previous run of this flow for the same
                        // user and chat.
                        VariableEmpleado.Number = Empleado.Id;
                    }

                    //Guardar y siguiente flujo
                    await db.SaveChangesAsync();

                    //Envia el mensaje
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es la fecha inicial?"}});
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){Status = 2};
                    // Today's date prefills the date input.
                    DateTime Today = DateTime.Today;
                    // Month and day are zero-padded to two digits, e.g. month 3 becomes "03", and
                    // the parts are joined with "-". Step 4 relies on this year-month-day order
                    // when it splits on "-".
                    Response.Question = new Return.Entry(){Input = new Return.Entry._Input(){Date = new Return.Entry._Input._Date(){Value = Today.Year.ToString("00") +"-"+ Today.Month.ToString("00") +"-"+ Today.Day.ToString("00")}}};
                    return Ok(Response);
                case 2:
                    //Obtiene la variable de fecha inicial
                    T_Variables VariableInicial = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Fecha_Inicial").FirstOrDefaultAsync();
                    // The start date is stored as the raw text returned by the date input; it is
                    // only parsed at step 4.
                    if (VariableInicial == null) {
                        VariableInicial = new T_Variables()
                        {
                            User = Body.Username,
                            Chat = Body.Chatusername,
                            Flow = VariableName,
                            Name = "Fecha_Inicial",
                            Text = Body.Value
                        };
                        db.T_Variables.Add(VariableInicial);
                    }
                    else {
                        VariableInicial.Text = Body.Value;
                    }

                    //Guardar y siguiente flujo
                    await db.SaveChangesAsync();

                    //Envia el mensaje
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es la fecha final?"}});
                    Response.Answers = Messages;
                    // Status 3 sends the end date to the next step.
                    Response.Parameters = new Return.Options(){Status = 3};
                    DateTime Today1 = DateTime.Today;
                    Response.Question = new Return.Entry(){Input = new Return.Entry._Input(){Date = new Return.Entry._Input._Date(){Value = Today1.Year.ToString("00") +"-"+  Today1.Month.ToString("00") +"-"+ Today1.Day.ToString("00")}}};
                    return Ok(Response);
                case 3:
                    //Obtiene la variable de fecha inicial
                    T_Variables VariableInicio = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Fecha_Inicial").FirstOrDefaultAsync();

                    //Obtiene la variable de fecha final
                    T_Variables VariableFinal = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Fecha_Final").FirstOrDefaultAsync();
                    // Same upsert pattern, applied to the "Fecha_Final" text variable.
                    if (VariableFinal == null) {
                        VariableFinal = new T_Variables()
                        {
                            User = Body.Username,
                            Chat = Body.Chatusername,
                            Flow = VariableName,
                            Name = "Fecha_Final",
                            Text = Body.Value
                        };
                        db.T_Variables.Add(VariableFinal);
                    }
                    else {
                        VariableFinal.Text = Body.Value;
                    }

                    //Guardar y siguiente flujo
                    await db.SaveChangesAsync();

                    //Envia el mensaje
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "Se generara un reporte desde el dia "+ VariableInicio.Text +" al dia "+ Body.Value +" ¿Como le gustaria el reporte?"}});
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){Status = 4};
                    // "En linea" and "Csv" are matched exactly by the switch at step 4.
                    Response.Question = new Return.Entry()
                    {
                        List = new Return.Entry._List()
                        {
                            Options = new List<Return.Entry._List._Options>(){new Return.Entry._List._Options(){Value = "En linea"}, new Return.Entry._List._Options(){Value = "Csv"} }
                        }
                    };
                    return Ok(Response);
                // Step 4 needs all three variables saved in steps 1 to 3, and the chosen format
                // arrives in Body.Value.
                case 4:
                    //Obtiene la variable de empleado
                    T_Variables VariableEmpleado1 = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Empleado").FirstOrDefaultAsync();

                    //Busca el empleado
                    T_Empleados Empleado1 = await db.T_Empleados.Where(u => u.Id == VariableEmpleado1.Number).FirstOrDefaultAsync();

                    //Obtiene la variable de fecha inicial
                    T_Variables VariableInicio1 = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Fecha_Inicial").FirstOrDefaultAsync();

                    //Obtiene la variable de fecha final
                    T_Variables VariableFinal1 = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == VariableName && u.Name == "Fecha_Final").FirstOrDefaultAsync();

                    //Saca las fechas maximas y minimas
                    string[] FechaInicial = VariableInicio1.Text.Split("-");
                    // Both stored dates split into parts, with index 0 as the year, 1 as the month
                    // and 2 as the day.
                    string[] FechaFinal = VariableFinal1.Text.Split("-");
                    // The start is midnight at the beginning of the first day, so with >= it
                    // includes that whole day.
                    DateTime Inicio = new DateTime(Convert.ToInt32(FechaInicial[0]),Convert.ToInt32(FechaInicial[1]),Convert.ToInt32(FechaInicial[2]));
                    // Adding one day makes the bound exclusive at the next midnight, so with <
                    // records at any time on the final day are included. If the start and end are
                    // the same day, the range covers exactly 24 hours.
                    DateTime Fin = new DateTime(Convert.ToInt32(FechaFinal[0]),Convert.ToInt32(FechaFinal[1]),Convert.ToInt32(FechaFinal[2])).AddDays(1);

                    //Busca los resultados
                    List<T_Asistencia> RegistrosAsistencia = await db.T_Asistencia.Where(u => u.Empleado_Id == Empleado1.Id && u.Fecha_Ingreso >= Inicio && u.Fecha_Ingreso < Fin).ToListAsync();

                    // An empty range returns Status 6 before the format is even looked at.
                    if (RegistrosAsistencia.Count == 0) {
                        Messages.Add(new Message(){Text = new Message._Text(){Text = "No se encontro ningun registro para el empleado en ese rango de fechas<br><br>¿Le gustaria consultar otro reporte?"}});
                        Response.Answers = Messages;
                        Response.Parameters = new Return.Options(){Status = 6};
                        Response.Question = new Return.Entry()
                        {
                            List = new Return.Entry._List()
                            {
                                Options = new List<Return.Entry._List._Options>(){new Return.Entry._List._Options(){Value = "Si"}, new Return.Entry._List._Options(){Value = "No"} }
                            }
                        };
                        return Ok(Response);
                    }

                    //Generando reportes
                    switch (Body.Value)
                    {
                        // Inline format: one line per record, "timestamp type", joined with
                        // "<br>".
                        case "En linea":
                            string Content = "";

                            foreach (T_Asistencia RegistroAsistencia in RegistrosAsistencia)
                            {
                                //Definiendo tipo
                                string Tipo = "";
                                // A Tipo other than 1 or 2 leaves the type text empty.
                                switch (RegistroAsistencia.Tipo)
                                {
                                    case 1:
                                        Tipo = "Entrada";
                                        break;
                                    case 2:
                                        Tipo = "Salida";
                                        break;
                                }

                                // The timestamp is formatted with the current culture's default
                                // DateTime format.
                                Content = Content + RegistroAsistencia.Fecha_Ingreso +" "+ Tipo + "<br>";
                            }
                            

                            
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "A continuacion estan los registros de asistencia<br><br>"+ Content +"<br>¿Le gustaria consultar otro reporte?"}});
                            // The shared reply after the switch adds Status 6 and the Si/No
                            // question.
                            break;
                        case "Csv":
                            byte[] Archivo;
                            
                            //Crear el archivo
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // Encoding.UTF8 makes StreamWriter write a UTF-8 byte-order mark
                                // at the start of the stream.
                                using (StreamWriter sw = new StreamWriter(ms, Encoding.UTF8))
                                {
                                    foreach (T_Asistencia RegistroAsistencia in RegistrosAsistencia)
                                    {
                                        //Definiendo tipo
                                        string Tipo = "";
                                        switch (RegistroAsistencia.Tipo)
                                        {
                                            case 1:
                                                Tipo = "Entrada";
                                                break;
                                            case 2:
                                                Tipo = "Salida";
                                                break;
                                        }

                                        // Each record becomes one line holding the timestamp and
                                        // the type, separated by a space.
                                        sw.WriteLine(RegistroAsistencia.Fecha_Ingreso +" "+ Tipo);
                                    }
                                    
                                    // Flush is required before ToArray because StreamWriter
                                    // buffers text; without it, the last records would still be in
                                    // the writer's buffer and missing from the byte array.
                                    sw.Flush();
                                    // ToArray copies the bytes while both streams are still open,
                                    // so disposing them afterwards does not affect Archivo.
                                    Archivo = ms.ToArray();
                                }
                            }
                            //Enviar el mensaje
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "A continuacion esta el archivo con todos los registros de asistencia"}});
                            // The file travels as raw bytes inside a message, named
                            // "Registros.csv".
                            Messages.Add(new Message(){File = new Message._File(){Content = Archivo, FileName = "Registros.csv"}});
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Le gustaria consultar otro reporte?"}});
                            break;
                    }
                    // If Body.Value matches neither format, no message is added, but the reply
                    // still goes to Status 6 with the Si/No question.
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){Status = 6};
                    Response.Question = new Return.Entry()
                    {
                        List = new Return.Entry._List()
                        {
                            Options = new List<Return.Entry._List._Options>(){new Return.Entry._List._Options(){Value = "Si"}, new Return.Entry._List._Options(){Value = "No"} }
                        }
                    };
                    return Ok(Response);
                // Step 6 is reached from both the empty-result reply and the report reply.
                case 6:
                    switch (Body.Value)
                    {
                        case "Si":
                            //Consigue la lista de empleados
                            List<T_Empleados> Empleados1 = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();

                            //Crea las opciones de selección
                            foreach (T_Empleados EmpleadoRegistro in Empleados1) {
                                // Rebuilds the same employee list and returns to Status 1, so the
                                // stored "Empleado" is replaced there and both dates are replaced
                                // at steps 2 and 3.
                                OptionList.Add(new Return.Entry._List._Options(){Value = EmpleadoRegistro.Numero_Empleado, Text = EmpleadoRegistro.Nombre});
                            }

                            //Envia el primer mensaje
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "¿Cual es el empleado que buscas consultar?"}});
                            Response.Answers = Messages;
                            Response.Parameters = new Return.Options(){Status = 1};
                            Response.Question = new Return.Entry(){List = new Return.Entry._List(){Options = OptionList}};
                            return Ok(Response);
                        // Any answer other than exactly "Si" ends the report flow.
                        default:
                            Messages.Add(new Message(){Text = new Message._Text(){Text = "Flujo finalizado, puede comenzar de nuevo"}});
                            Response.Answers = Messages;
                            Response.Parameters = new Return.Options(){ Status = -1 };
                            return Ok(Response);
                    }
                // Unhandled steps, including 5 and negative values, end the flow with Status -1.
                default:
                    Messages.Add(new Message(){Text = new Message._Text(){Text = "Flujo finalizado, puede comenzar de nuevo"}});
                    Response.Answers = Messages;
                    Response.Parameters = new Return.Options(){ Status = -1 };
                    return Ok(Response);
            }
        }
    }
}
