/*
 * Runs a multi-step chat conversation in which an employee records a treatment session: check the
 * employee, pick a treatment, start and finish each step, upload evidence where a step asks for
 * it, then offer to start another. The client sends the status number returned by the previous
 * reply, and a chain of if blocks picks the stage to run. Between requests the state lives in
 * T_Variables rows keyed by chat, user, the flow "Cabine_Start_Massage" and a name: "User_Massage"
 * holds the id of the current T_Tratamientos_Usuarios record and "User_Step" holds the id of the
 * current step row. Each reply carries messages, an optional list or file question, and the next
 * status, where -1 ends the flow.
 */
using LorviLix.Classes;
using LorviLix.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LorviLix.Controllers
{
    /// <summary>
    /// Exposes the treatment flow at api/TratamientosController-style routes; the class holds no
    /// fields, so every call rebuilds its state from the database and the request body.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class TratamientosController : ControllerBase
    {
        /// <summary>
        /// Routed as POST api/Tratamientos/Aplicar. Every path returns 200 OK with a Return object,
        /// including errors, so the client must read Parameters.Status rather than the HTTP code to
        /// know whether the flow ended.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<ActionResult> Aplicar([FromBody] LorviLix.Classes.Message Body)
        {
            // A fresh context is opened for each request and disposed when the method returns, so
            // entity changes not saved before an exception are discarded with it.
            using var db = new lorvilixContext();

            // These three collections are filled by whichever branch runs and attached to Return
            // just before it is sent back.
            List<Classes.Return.Message> Answers = new List<Classes.Return.Message>();
            Classes.Return Return = new Classes.Return();
            List<Classes.Return.Entry._List._Options> Options = new List<Classes.Return.Entry._List._Options>();

            // Any exception in the stages below lands in the catch, which turns it into an error
            // message with status -1.
            try
            {
                // Flujo del tratamiento
                if (Body.Status == 0) // Verificamos si el empleado esta registrado
                {
                    // The employee is matched by comparing the Correo column with the Username
                    // sent by the chat client.
                    T_Empleados? Employee = await db.T_Empleados.Where(u => u.Correo == Body.Username).FirstOrDefaultAsync();
                    if (Employee == null)
                    {
                        // An unknown employee stops the flow at once with status -1 and no
                        // question.
                        Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "No existe el usuario registrado como empleado, reportalo con tu supervisor" } });
                        Return.Answers = Answers;
                        Return.Parameters = new Classes.Return.Options { Status = -1 };
                        return Ok(Return);
                    }

                    Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "🦥Para comenzar por favor seleccione el tratamiento que se realizara" } });
                    List<T_Tratamientos> Massages = await db.T_Tratamientos.OrderBy(u => u.Name).ToListAsync();
                    foreach (T_Tratamientos Massage in Massages)
                    {
                        // The option value is the treatment Id as a string; status 1 parses it
                        // back with Convert.ToInt32.
                        Options.Add(new Classes.Return.Entry._List._Options { Text = Massage.Name, Value = Convert.ToString(Massage.Id) });
                    }

                    Return.Answers = Answers;
                    Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                    // Status 1 tells the client that the next request carries the chosen treatment
                    // id in Value.
                    Return.Parameters = new Classes.Return.Options { Status = 1 };
                    return Ok(Return);
                }

                if (Body.Status == 1) // Cuando selecciona el tipo de masaje a realizar y se crea un "Registro" en la base
                {
                    // Buscamos el masaje seleccionado
                    int Massage_ID = Convert.ToInt32(Body.Value);
                    // A Value that is not numeric throws in Convert.ToInt32, and an id with no
                    // matching row leaves Massage null so the next query throws; both end in the
                    // catch.
                    T_Tratamientos? Massage = await db.T_Tratamientos.Where(u => u.Id == Massage_ID).FirstOrDefaultAsync();
                    // Obtenemos los pasos de este masaje
                    List<T_Tratamientos_Pasos> Steps = await db.T_Tratamientos_Pasos.Where(u => u.Tratamiento_Id == Massage.Id).ToListAsync();
                    // creamos la variable del usuario del empleado
                    T_Empleados? Employee = await db.T_Empleados.Where(u => u.Correo == Body.Username).FirstOrDefaultAsync();
                    // Agregamos nuestro nuevo registro, es decir el masaje a realizar
                    T_Tratamientos_Usuarios New_Massage = new T_Tratamientos_Usuarios { User_ID = Employee.Id, Start_Date = DateTime.Now, Tratamiento_Id = Massage.Id };
                    // The new session record takes its user id from the employee found by email
                    // and its start time from the server clock.
                    db.T_Tratamientos_Usuarios.Add(New_Massage);
                    // Saved here, before the variable and step rows are built, so that
                    // New_Massage.Id carries the key the database assigned and can be copied into
                    // them.
                    await db.SaveChangesAsync();

                    // Guardamos nuesto nuevo registro en una variable
                    T_Variables? VariableMassage = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Massage").FirstOrDefaultAsync();

                    // One "User_Massage" variable exists per chat and user, so starting a new
                    // treatment overwrites the pointer to the previous session instead of adding a
                    // second row.
                    if (VariableMassage == null) // En caso que la variable sea nula la creamos y sino la actualizamos
                    {
                        VariableMassage = new T_Variables { Chat = Body.Chatusername, User = Body.Username, Flow = "Cabine_Start_Massage", Number = New_Massage.Id, Name = "User_Massage" };
                        db.T_Variables.Add(VariableMassage);
                    }
                    else
                    {
                        VariableMassage.Number = New_Massage.Id;
                    }
                    await db.SaveChangesAsync();

                    // Creamos los pasos del masaje
                    foreach (T_Tratamientos_Pasos Step in Steps)
                    {
                        // Each catalog step of the treatment gets one session step row with Status
                        // 0, meaning pending; status 3 and 4 later count these rows to decide
                        // whether the session is finished.
                        db.T_Tratamientos_Usuarios_Pasos.Add(
                            new T_Tratamientos_Usuarios_Pasos
                            {
                                Tratamiento_Usuario_Id = New_Massage.Id,
                                Status = 0,
                                Massage_Step_ID = Step.Id
                            }
                        );

                        // creamos la lista con todas las opciones con todos los pasos
                        string Massage_Text = "";
                        // For a step named "Masaje" with description "10 min" the option text
                        // becomes "Masaje (10 min)"; with no description it is just "Masaje".
                        if (Step.Description != null)
                        {
                            Massage_Text = Step.Name + " (" + Step.Description + ")";
                        }
                        else
                        {
                            Massage_Text = Step.Name;
                        }

                        // The option value is the catalog step Id, not the id of the session step
                        // row; status 2 uses it together with the session id to find the row.
                        Options.Add(new Classes.Return.Entry._List._Options
                        {
                            Text = Massage_Text,
                            Value = Convert.ToString(Step.Id)
                        });
                    }

                    // All step rows added in the loop are written in this single save.
                    await db.SaveChangesAsync();
                    // The treatment's own Welcome_Message opens the reply, followed by the request
                    // to pick a step from the list.
                    Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = Massage.Welcome_Message + "<br><br>Por favor seleccionar de la lista las actividades realizadas" } });
                    Return.Answers = Answers;
                    Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                    Return.Parameters = new Classes.Return.Options { Status = 2 };
                    return Ok(Return);
                }

                // Al selecciona el paso del masaje a realizar, se agrega la hora de inicio y regresa las opciones para terminar el paso
                if (Body.Status == 2)
                {
                    // Value holds the catalog step Id chosen from the list sent by status 1 or by
                    // the step-completion replies.
                    int Step_ID = Convert.ToInt32(Body.Value); // Obtenemos el paso seleccionado
                    T_Variables? VariableMassage = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Massage").FirstOrDefaultAsync(); // Obtenemos el registro del masaje
                    T_Empleados? Employee = await db.T_Empleados.Where(u => u.Correo == Body.Username).FirstOrDefaultAsync();

                    // Buscamos el registro del paso que estamos realizando
                    T_Tratamientos_Usuarios_Pasos? Step = await db.T_Tratamientos_Usuarios_Pasos.Where(u => u.Tratamiento_Usuario_Id == VariableMassage.Number && u.Massage_Step_ID == Step_ID).FirstOrDefaultAsync();
                    // The row is found by session id plus catalog step id, so only this session's
                    // steps match; choosing the same step again overwrites its earlier start time.
                    Step.Started_Date = DateTime.Now; // Agregamos la fecha de inicio
                    await db.SaveChangesAsync();

                    // Guardamos el paso
                    T_Variables? VariablePaso = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Step").FirstOrDefaultAsync();

                    // "User_Step" stores the id of the session step row, not the catalog step id,
                    // so status 3 and 4 can load the row directly by primary key.
                    if (VariablePaso == null)
                    {
                        VariablePaso = new T_Variables { Chat = Body.Chatusername, User = Body.Username, Flow = "Cabine_Start_Massage", Number = Step.Id, Name = "User_Step" };
                        db.T_Variables.Add(VariablePaso);
                    }
                    else
                    {
                        VariablePaso.Number = Step.Id;
                    }

                    await db.SaveChangesAsync();

                    // Retornamos la opcion de confirmar cuando finalicemos el paso
                    Options.Add(new Classes.Return.Entry._List._Options { Value = "Confirmar" });
                    // The single option "Confirmar" is the only value status 3 accepts as
                    // finishing the step.
                    Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Por favor confirme cuando se finalice el paso actual" } });
                    Return.Answers = Answers;
                    Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                    Return.Parameters = new Classes.Return.Options { Status = 3 };
                    return Ok(Return);
                }

                // Al selecciona confirmar termina el paso del masaje
                if (Body.Status == 3)
                {
                    // The comparison is exact and case sensitive; any other Value falls to the
                    // else branch, which repeats the confirmation question with status 3.
                    if (Body.Value == "Confirmar")
                    {
                        // Obtenemos la variable del último paso que se estaba realizando
                        T_Variables? VariablePaso = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Step").FirstOrDefaultAsync();
                        // Obtenemos el masaje que se estaba dando
                        T_Variables? VariableMassage = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Massage").FirstOrDefaultAsync();
                        // Both variables must exist from earlier stages; the session record is
                        // reached through the "User_Massage" number and the treatment through the
                        // record's Tratamiento_Id.
                        T_Tratamientos_Usuarios? MassageUser = await db.T_Tratamientos_Usuarios.Where(u => u.Id == VariableMassage.Number).FirstOrDefaultAsync();
                        T_Tratamientos? Massage = await db.T_Tratamientos.Where(u => u.Id == MassageUser.Tratamiento_Id).FirstOrDefaultAsync();
                        T_Empleados? Employee = await db.T_Empleados.Where(u => u.Correo == Body.Username).FirstOrDefaultAsync();

                        // Terminamos el paso la finalizamos
                        T_Tratamientos_Usuarios_Pasos? Step = await db.T_Tratamientos_Usuarios_Pasos.Where(u => u.Id == VariablePaso.Number).FirstOrDefaultAsync();
                        // The catalog step is loaded to read its evidence settings and is matched
                        // through the session row's Massage_Step_ID.
                        T_Tratamientos_Pasos Step_Massage = await db.T_Tratamientos_Pasos.Where(u => u.Id == Step.Massage_Step_ID).FirstOrDefaultAsync();

                        // Validamos si requiere evidencia el paso
                        if (Step_Massage.Evidencia == 1)
                        {
                            // se solicita la evidencia del paso que estamos tratando
                            Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Es necesario adjuntar evidencia<br><br>" + Step_Massage.Evidencia_Mensaje } });
                            // When the catalog step's Evidencia is 1, the step is left unfinished
                            // here and the reply asks for one file with status 4, which then
                            // completes the step.
                            Return.Answers = Answers;
                            Return.Question = new Classes.Return.Entry { File = new Classes.Return.Entry._File { Label = "Adjuntar archivo", Multiple = false } };
                            Return.Parameters = new Classes.Return.Options { Status = 4 };
                            return Ok(Return);
                        }

                        // Completing sets the end time and moves the row out of the pending set by
                        // changing Status from 0 to 1.
                        Step.Completed_Date = DateTime.Now; // Agregamos que agregamos que finalizamos el paso
                        Step.Status = 1;
                        await db.SaveChangesAsync();

                        // Calculamos los minutos que duro el paso
                        TimeSpan Difference = Convert.ToDateTime(Step.Completed_Date) - Convert.ToDateTime(Step.Started_Date);
                        // Duration in minutes rounded to two decimals: a start of 10:00:00 and end
                        // of 10:07:20 give 7.33, and 90 seconds gives 1.5.
                        double TotalMinutesStep = Math.Round(Difference.TotalMinutes, 2);

                        // Verificamos si no hay pasos pendientes
                        List<T_Tratamientos_Usuarios_Pasos> Steps = await db.T_Tratamientos_Usuarios_Pasos.Where(u => u.Tratamiento_Usuario_Id == MassageUser.Id && u.Status == 0).ToListAsync();
                        // Pending means Status 0, so steps never started still count; only when
                        // none remain is the session closed.
                        if (Steps.Count == 0)
                        {
                            // The session end time is stamped only after the last step completes.
                            MassageUser.End_Date = DateTime.Now;
                            await db.SaveChangesAsync();

                            Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "✅ Listo, este paso tomo " + TotalMinutesStep.ToString() + " Minutos" } });

                            // Calculamos los minutos que tomo el todo el masaje
                            TimeSpan Difference_Total = Convert.ToDateTime(MassageUser.End_Date) - Convert.ToDateTime(MassageUser.Start_Date);
                            // The whole session length is measured from Start_Date set in status 1
                            // to this End_Date, rounded the same way as a single step.
                            double TotalMinutesMassage = Math.Round(Difference_Total.TotalMinutes, 2);

                            Answers.Add(new Classes.Return.Message
                            {
                                Text = new Classes.Return.Message._Text
                                {
                                    Text = "Se ha finalizado el tratamiento<br><br>" + Massage.Closing_Message + "<br><br>El tratamiento duro " + TotalMinutesMassage.ToString() + " Minutos, Le gustaria iniciar otro masaje?"
                                }
                            });

                            // "Si" and "No" are the answers status 5 expects, and its check is on
                            // the exact text "Si".
                            Options.Add(new Classes.Return.Entry._List._Options { Value = "Si" });
                            Options.Add(new Classes.Return.Entry._List._Options { Value = "No" });
                            Return.Answers = Answers;
                            Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                            Return.Parameters = new Classes.Return.Options { Status = 5 };
                            return Ok(Return);
                        }

                        // listamos los pasos que no tiene la fecha de fin
                        foreach (T_Tratamientos_Usuarios_Pasos item in Steps)
                        {
                            // The catalog step is looked up by both treatment and id; the option
                            // value is again the catalog step Id so that the next request can go
                            // through status 2.
                            var Massage_Step = await db.T_Tratamientos_Pasos.Where(u => u.Tratamiento_Id == MassageUser.Tratamiento_Id && u.Id == item.Massage_Step_ID).FirstOrDefaultAsync();
                            string Massage_Text = "";
                            if (Massage_Step.Description != null)
                            {
                                Massage_Text = Massage_Step.Name + " (" + Massage_Step.Description + ")";
                            }
                            else
                            {
                                Massage_Text = Massage_Step.Name;
                            }

                            Options.Add(new Classes.Return.Entry._List._Options
                            {
                                Text = Massage_Text,
                                Value = Convert.ToString(Massage_Step.Id)
                            });
                        }
                        // This save has no pending changes of its own, since the step was already
                        // saved above.
                        await db.SaveChangesAsync();

                        // Retornamos el mensaje finalizando el paso anterior, y le mostramos los pasos restantes
                        Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "✅ Listo, este paso tomo " + TotalMinutesStep.ToString() + " Minutos, Por favor seleccionar de la lista el siguiente paso" } });
                        Return.Answers = Answers;
                        Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                        // Returning status 2 makes the conversation loop: select a step, confirm
                        // it, and repeat until no pending rows remain.
                        Return.Parameters = new Classes.Return.Options { Status = 2 };
                        return Ok(Return);
                    }
                    else
                    {
                        // Only "Confirmar" is offered again, keeping the client at status 3 until
                        // it is chosen.
                        Options.Add(new Classes.Return.Entry._List._Options { Value = "Confirmar" });
                        Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "No selecciono correctamente, Por favor confirme cuando se finalice el paso actual" } });
                        Return.Answers = Answers;
                        Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                        Return.Parameters = new Classes.Return.Options { Status = 3 };
                        return Ok(Return);
                    }
                }

                // Reached after status 3 asked for evidence; the body must carry at least one
                // file, and only the first is stored.
                if (Body.Status == 4)
                {
                    // Obtenemos la variable del último paso que se estaba realizando
                    T_Variables? VariablePaso = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Step").FirstOrDefaultAsync();
                    // Obtenemos el masaje que se estaba dando
                    T_Variables? VariableMassage = await db.T_Variables.Where(u => u.Chat == Body.Chatusername && u.User == Body.Username && u.Flow == "Cabine_Start_Massage" && u.Name == "User_Massage").FirstOrDefaultAsync();
                    T_Tratamientos_Usuarios? MassageUser = await db.T_Tratamientos_Usuarios.Where(u => u.Id == VariableMassage.Number).FirstOrDefaultAsync();
                    T_Tratamientos? Massage = await db.T_Tratamientos.Where(u => u.Id == MassageUser.Tratamiento_Id).FirstOrDefaultAsync();
                    T_Empleados? Employee = await db.T_Empleados.Where(u => u.Correo == Body.Username).FirstOrDefaultAsync();

                    // Terminamos el paso la finalizamos
                    T_Tratamientos_Usuarios_Pasos? Step = await db.T_Tratamientos_Usuarios_Pasos.Where(u => u.Id == VariablePaso.Number).FirstOrDefaultAsync();
                    T_Tratamientos_Pasos Step_Massage = await db.T_Tratamientos_Pasos.Where(u => u.Id == Step.Massage_Step_ID).FirstOrDefaultAsync();

                    // These changes stay in memory until the save below, so a failure in the path
                    // checks or file write leaves the step pending in the database.
                    Step.Completed_Date = DateTime.Now; // Agregamos que agregamos que finalizamos el paso
                    Step.Status = 1;

                    // The evidence root folder comes from the T_Parametros row named
                    // "Ruta_Evidencias_Folder_Tratamientos"; if it is missing, Path is null and
                    // reading Text throws into the catch.
                    T_Parametros? Path = await db.T_Parametros.Where(u => u.Parametro == "Ruta_Evidencias_Folder_Tratamientos").FirstOrDefaultAsync();
                    string Ruta = Path.Text + "/" + Body.Username + "/" + MassageUser.Id + "/" + Step.Id + "/";

                    // Both paths are normalized with GetFullPath, so segments such as ".." in the
                    // username are resolved before the comparison.
                    string RutaBase = System.IO.Path.GetFullPath(Path.Text + "/");
                    string RutaCompleta = System.IO.Path.GetFullPath(Ruta);
                    // The folder must stay under the evidence root; a resolved path outside it
                    // throws and the file is not written.
                    if (!RutaCompleta.StartsWith(RutaBase, StringComparison.Ordinal))
                    {
                        throw new InvalidOperationException("La ruta de la evidencia no es valida");
                    }

                    // GetFileName keeps only the last segment, so "fotos/dia1/foto.jpg" becomes
                    // "foto.jpg"; an empty name or a bare "." or ".." is refused.
                    string NombreArchivo = System.IO.Path.GetFileName(Body.Files[0].Filename);
                    if (string.IsNullOrEmpty(NombreArchivo) || NombreArchivo == "." || NombreArchivo == "..")
                    {
                        throw new InvalidOperationException("El nombre del archivo no es valido");
                    }

                    // CreateDirectory also creates any missing parent folders of the step folder.
                    if (!Directory.Exists(Ruta))
                    {
                        Directory.CreateDirectory(Ruta);
                    }

                    // The file bytes are written in one call, replacing any file with the same
                    // name already in that step folder.
                    await System.IO.File.WriteAllBytesAsync(Ruta + "/" + NombreArchivo, Body.Files[0].Content);

                    // Only the file name is kept on the step row; the folder can be rebuilt from
                    // the parameter, username, session id and step row id.
                    Step.Evidencia_Ruta = NombreArchivo;

                    // The completion fields and the evidence name are saved together, after the
                    // file is on disk.
                    await db.SaveChangesAsync();

                    // Calculamos los minutos que duro el paso
                    TimeSpan Difference = Convert.ToDateTime(Step.Completed_Date) - Convert.ToDateTime(Step.Started_Date);
                    double TotalMinutesStep = Math.Round(Difference.TotalMinutes, 2);

                    // Verificamos si no hay pasos pendientes
                    List<T_Tratamientos_Usuarios_Pasos> Steps = await db.T_Tratamientos_Usuarios_Pasos.Where(u => u.Tratamiento_Usuario_Id == MassageUser.Id && u.Status == 0).ToListAsync();
                    // From here status 4 repeats the status 3 completion logic: close the session
                    // when no Status 0 rows remain, otherwise list the remaining steps.
                    if (Steps.Count == 0)
                    {
                        MassageUser.End_Date = DateTime.Now;
                        await db.SaveChangesAsync();

                        Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "✅ Listo, este paso tomo " + TotalMinutesStep.ToString() + " Minutos" } });

                        // Calculamos los minutos que tomo el todo el masaje
                        TimeSpan Difference_Total = Convert.ToDateTime(MassageUser.End_Date) - Convert.ToDateTime(MassageUser.Start_Date);
                        double TotalMinutesMassage = Math.Round(Difference_Total.TotalMinutes, 2);

                        Answers.Add(new Classes.Return.Message
                        {
                            Text = new Classes.Return.Message._Text
                            {
                                Text = "Se ha finalizado el tratamiento<br><br>" + Massage.Closing_Message + "<br><br>El tratamiento duro " + TotalMinutesMassage.ToString() + " Minutos, Le gustaria iniciar otro masaje?"
                            }
                        });

                        Options.Add(new Classes.Return.Entry._List._Options { Value = "Si" });
                        Options.Add(new Classes.Return.Entry._List._Options { Value = "No" });
                        Return.Answers = Answers;
                        Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                        Return.Parameters = new Classes.Return.Options { Status = 5 };
                        return Ok(Return);
                    }

                    // listamos los pasos que no tiene la fecha de fin
                    foreach (T_Tratamientos_Usuarios_Pasos item in Steps)
                    {
                        var Massage_Step = await db.T_Tratamientos_Pasos.Where(u => u.Tratamiento_Id == MassageUser.Tratamiento_Id && u.Id == item.Massage_Step_ID).FirstOrDefaultAsync();
                        string Massage_Text = "";
                        if (Massage_Step.Description != null)
                        {
                            Massage_Text = Massage_Step.Name + " (" + Massage_Step.Description + ")";
                        }
                        else
                        {
                            Massage_Text = Massage_Step.Name;
                        }

                        Options.Add(new Classes.Return.Entry._List._Options
                        {
                            Text = Massage_Text,
                            Value = Convert.ToString(Massage_Step.Id)
                        });
                    }
                    // As in status 3, nothing is left to save here because the step changes were
                    // already written.
                    await db.SaveChangesAsync();

                    // Retornamos el mensaje finalizando el paso anterior, y le mostramos los pasos restantes
                    Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "✅ Listo, este paso tomo " + TotalMinutesStep.ToString() + " Minutos, Por favor seleccionar de la lista el siguiente paso" } });
                    Return.Answers = Answers;
                    Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                    Return.Parameters = new Classes.Return.Options { Status = 2 };
                    return Ok(Return);
                }

                // Agregamos un nuevo masaje
                if (Body.Status == 5)
                {
                    // "Si" sends the treatment list again with status 1, so a new session is
                    // created with the same variables overwritten; any other answer ends the flow.
                    if (Body.Value == "Si")
                    {
                        Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Por favor seleccione el masaje que se realizara" } });
                        List<T_Tratamientos> Massages = await db.T_Tratamientos.OrderBy(u => u.Name).ToListAsync();
                        foreach (T_Tratamientos Massage in Massages)
                        {
                            Options.Add(new Classes.Return.Entry._List._Options { Text = Massage.Name, Value = Convert.ToString(Massage.Id) });
                        }

                        Return.Answers = Answers;
                        Return.Question = new Classes.Return.Entry { List = new Classes.Return.Entry._List { Options = Options } };
                        Return.Parameters = new Classes.Return.Options { Status = 1 };
                        return Ok(Return);
                    }
                    else
                    {
                        Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Flujo terminado" } });
                        Return.Answers = Answers;
                        Return.Parameters = new Classes.Return.Options { Status = -1 };
                        return Ok(Return);
                    }
                }

                // A status that no branch handles, such as -1 sent back by the client, just ends
                // the flow.
                Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Flujo terminado" } });
                Return.Answers = Answers;
                Return.Parameters = new Classes.Return.Options { Status = -1 };
                return Ok(Return);
            }
            catch (Exception ex)
            {
                // The exception text is sent to the chat user in the reply, followed by the
                // end-of-flow message and status -1.
                Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Ocurrio un error general " + ex.Message } });
                Answers.Add(new Classes.Return.Message { Text = new Classes.Return.Message._Text { Text = "Flujo terminado" } });
                Return.Answers = Answers;
                Return.Parameters = new Classes.Return.Options { Status = -1 };
                return Ok(Return);
            }


        }
    }
}
