/*
 * Runs chat conversations about employee records as POST endpoints: one flow registers an
 * employee, one shows an employee's details, and seven each change a single field of an existing
 * employee. Every request carries Body.Status, and a chain of if/else branches picks the step to
 * run. That step builds a Return holding the reply messages, the next Status in Parameters and,
 * when input is wanted, a Question that is either free text or a pick list. Answers carried
 * between steps live in T_Variables rows keyed by user, chat, flow name and variable name.
 * T_Empleados is written only after the user confirms with Si.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using LorviLix.Models;
using LorviLix.Classes;
using static LorviLix.Classes.Return;
using static LorviLix.Classes.Return.Entry;
using Message = LorviLix.Classes.Message;

namespace LorviLix.Controllers
{
    /// <summary>
    /// The [controller] token resolves to Empleados, and each action's [action] template appends
    /// the method name. The endpoints are therefore POST api/Empleados/Crear,
    /// api/Empleados/Consultar and one api/Empleados/Actualizar_ route per field. With
    /// [ApiController], the framework answers with a 400 on its own when the request body fails
    /// model validation, before any branch below runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class EmpleadosController : ControllerBase
    {
        /// <summary>
        /// Ten-step registration flow, statuses 0 to 9. Statuses 1 to 6 each store the reply to the
        /// previous question, ask the next one and return Status plus one. Status 7 stores the last
        /// reply and shows a summary, status 8 inserts the employee only on Si, and status 9 starts
        /// over or ends. Trace: Status 0 asks for the name and returns 1. Status 1 with Text Ana
        /// stores Nombre=Ana and returns 2, and so on up to 8. Replies here are read from
        /// Body.Text, not Body.Value.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Crear([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            // Reply bubbles for this response; whichever branch runs adds its message here and
            // hands the list to Response.Answers, so each response carries exactly one message.
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            // Exactly one branch below fills this object and returns it through Ok. Every path
            // therefore answers with HTTP 200, including the end-of-flow and unknown-status paths,
            // and the conversation state travels only in Parameters.Status.
            Return Response = new Return();

            // Status 0 is the entry point. Nothing is read or stored yet; the bot only asks for
            // the name and points the next request at status 1, where that name will be saved.
            if (Body.Status == 0)
            {
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text{
                        Text = "¿Cual es el nombre del empleado?"
                    }
                });
                Response.Answers = Messages;
                // Parameters.Status names the branch that should handle the user's next reply,
                // here 1, which stores the answer to the question just asked. Changing this number
                // without changing the branch that reads it would store answers under the wrong
                // variable name.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                // An Input question with an empty placeholder asks the client for free text, as
                // opposed to the List questions used for the Si/No choices at statuses 7 to 9.
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // State is keyed by User, Chat, Flow and Name together. Two users, or one user in
                // two chats, filling the form at the same time therefore keep separate answers.
                // FirstOrDefaultAsync returns null when no row exists yet, which happens on the
                // first pass through this flow for that user and chat.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Nombre").FirstOrDefaultAsync();
                // Create-or-update: the first answer creates the row, and a later pass finds it
                // and overwrites its Text. A later pass happens, for example, after the restart
                // offered at status 9. This branch therefore adds at most one Nombre row per user
                // and chat.
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Nombre",
                        Text = Body.Text
                    };
                    // Add only marks the new entity for insertion; nothing reaches the database
                    // until the SaveChangesAsync call after the if/else.
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    // The entity came from a tracked query on this context, so assigning Text is
                    // enough for SaveChangesAsync to write an UPDATE for it.
                    Variable.Text = Body.Text;
                }
                // The answer has to be stored before replying, because the next step arrives as a
                // separate request with a fresh context. Statuses 7 and 8 rebuild the whole
                // employee from these rows.
                await db.SaveChangesAsync();

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el telefono del empleado?"
                    }
                });
                Response.Answers = Messages;
                // Step 1 leads to step 2, which stores the phone number under the variable name
                // Telefono.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // Same create-or-update as step 1, but under the variable name Telefono. The reply
                // is stored as free text exactly as received in Body.Text.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Telefono").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Telefono",
                        Text = Body.Text
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Text;
                }
                // Persisted now so that the summary at status 7 and the insert at status 8 can
                // read it back by name.
                await db.SaveChangesAsync();

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es la direccion del empleado?"
                    }
                });
                Response.Answers = Messages;
                // Moves on to step 3, which records the address under Direccion.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Step 3 stores the address reply under Direccion, using the same four-part key as
                // the other answers of this flow.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Direccion").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Direccion",
                        Text = Body.Text
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Text;
                }
                // Saved before the next prompt is returned, keeping the stored rows one step ahead
                // of the conversation.
                await db.SaveChangesAsync();

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el numero empleado?"
                    }
                });
                Response.Answers = Messages;
                // Step 4 will store the next reply as the employee number.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 4
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 4)
            {
                // The employee number stored here becomes Numero_Empleado on the new row. The
                // other flows put that value in the pick-list options and look employees up by it.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Numero_Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Numero_Empleado",
                        Text = Body.Text
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Text;
                }
                // Stored so that status 7 can show it in the summary and status 8 can copy it into
                // T_Empleados.
                await db.SaveChangesAsync();

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el correo del empleado?"
                    }
                });
                Response.Answers = Messages;
                // Step 5 will store the e-mail reply under Correo.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 5
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 5)
            {
                // Step 5 stores the e-mail reply under Correo as plain text.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Correo").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Correo",
                        Text = Body.Text
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Text;
                }
                // Persisted before asking for the emergency phone.
                await db.SaveChangesAsync();

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el telefono de emergencia el empleado?"
                    }
                });
                Response.Answers = Messages;
                // Step 6 will store the emergency phone.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 6
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 6)
            {
                // The emergency telephone reply is stored under Numero_Emergencia. Statuses 7 and
                // 8 read it back under that same name and copy it to the Numero_Emergencia column.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Numero_Emergencia").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Numero_Emergencia",
                        Text = Body.Text
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Text;
                }
                // Saved before the last question; after this, six of the seven answers exist for
                // this user and chat.
                await db.SaveChangesAsync();

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el nombre del contacto de emergencia?"
                    }
                });
                Response.Answers = Messages;
                // Step 7 stores the contact name and then shows the full summary.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 7
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 7)
            {
                // Step 7 first stores the seventh and last answer, the emergency contact name.
                // This entity is used directly in the summary below, while the other six are read
                // back from the database.
                T_Variables VariableNombreEmergencia = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Nombre_Emergencia").FirstOrDefaultAsync();
                if (VariableNombreEmergencia == null)
                {
                    VariableNombreEmergencia = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Crear",
                        Name = "Nombre_Emergencia",
                        Text = Body.Text
                    };
                    db.T_Variables.Add(VariableNombreEmergencia);
                }
                else
                {
                    VariableNombreEmergencia.Text = Body.Text;
                }
                // Saved together with nothing else, so the Nombre_Emergencia row exists before
                // status 8 reads all seven names again.
                await db.SaveChangesAsync();

                // Reads back the six earlier answers for this user, chat and flow. The summary
                // uses the Text of every one of them, so the conversation must have passed through
                // statuses 1 to 6 in this chat before reaching 7.
                T_Variables VariableNombre = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Nombre").FirstOrDefaultAsync();
                T_Variables VariableTelefono = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Telefono").FirstOrDefaultAsync();
                T_Variables VariableDireccion = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Direccion").FirstOrDefaultAsync();
                T_Variables VariableNumeroEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Numero_Empleado").FirstOrDefaultAsync();
                T_Variables VariableCorreo = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Correo").FirstOrDefaultAsync();
                T_Variables VariableNumeroEmergencia = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Numero_Emergencia").FirstOrDefaultAsync();

                // Each stored answer is HtmlEncoded before being placed between the literal br
                // tags. The tags still break lines while user text shows exactly as typed. For
                // example, a name typed as Ana <b> is sent as Ana &lt;b&gt; and displays as Ana
                // <b>.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"El siguiente empleado sera registrado<br><br>Nombre: " + WebUtility.HtmlEncode(VariableNombre.Text) + @"<br>Telefono: " + WebUtility.HtmlEncode(VariableTelefono.Text) + @"<br>Direccion: " + WebUtility.HtmlEncode(VariableDireccion.Text) + @"<br>Numero de empleado: " + WebUtility.HtmlEncode(VariableNumeroEmpleado.Text) + @"<br>Correo: " + WebUtility.HtmlEncode(VariableCorreo.Text) + @"<br>Nombre de emergencia: " + WebUtility.HtmlEncode(VariableNombreEmergencia.Text) + @"<br>Numero de emergencia: " + WebUtility.HtmlEncode(VariableNumeroEmergencia.Text) + @"<br><br>⚠️¿Esta seguro de realizar el nuevo registro?⚠️"
                    }
                });
                Response.Answers = Messages;
                // Status 8 handles the Si or No answer to this summary.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 8
                };
                // A List question with two options whose Text is Si and No. Status 8 tests
                // Body.Text against Si, the same field set on these options.
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                // The literal Si here must stay identical to the string compared
                                // at status 8; a different spelling would send every choice to the
                                // decline branch.
                                Text = "Si"
                            },
                            new Entry._List._Options{
                                Text = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 8)
            {
                // Only the exact string Si confirms. C# string equality is ordinal and
                // case-sensitive, so si, Sí or any other reply takes the else branch and nothing
                // is inserted.
                if (Body.Text == "Si")
                {
                    // All seven answers are read again instead of being carried over from step 7,
                    // because each request builds a new context and no in-memory state survives
                    // between calls.
                    T_Variables VariableNombre = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Nombre").FirstOrDefaultAsync();
                    T_Variables VariableTelefono = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Telefono").FirstOrDefaultAsync();
                    T_Variables VariableDireccion = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Direccion").FirstOrDefaultAsync();
                    T_Variables VariableNumeroEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Numero_Empleado").FirstOrDefaultAsync();
                    T_Variables VariableCorreo = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Correo").FirstOrDefaultAsync();
                    T_Variables VariableNombreEmergencia = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Nombre_Emergencia").FirstOrDefaultAsync();
                    T_Variables VariableNumeroEmergencia = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Crear" && u.Name == "Numero_Emergencia").FirstOrDefaultAsync();

                    // Builds one T_Empleados row from the seven stored texts. Each column takes
                    // the variable of the same name, so the phone from step 2 goes to Telefono and
                    // the emergency phone from step 6 to Numero_Emergencia.
                    db.T_Empleados.Add(new T_Empleados
                    {
                        Nombre = VariableNombre.Text,
                        Telefono = VariableTelefono.Text,
                        Direccion = VariableDireccion.Text,
                        Numero_Empleado = VariableNumeroEmpleado.Text,
                        Correo = VariableCorreo.Text,
                        Numero_Emergencia = VariableNumeroEmergencia.Text,
                        Nombre_Emergencia = VariableNombreEmergencia.Text
                    });
                    // This single SaveChangesAsync inserts the row. The T_Variables rows of this
                    // flow stay in place, and a new registration overwrites them one step at a
                    // time.
                    await db.SaveChangesAsync();
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El nuevo empleado fue registrado correctamente✅, ¿Le gustaria registrar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    // Both outcomes of the confirmation move to status 9, which asks whether to
                    // register another employee.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 9
                    };
                    // Si/No choices again carry the choice in Text, the field status 9 compares.
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Text = "Si"
                            },
                            new Entry._List._Options{
                                Text = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: no employee row is written, and the stored answers are left
                    // untouched for the next pass to overwrite.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo!, el empleado no sera registrado, ¿Le gustaria registrar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    // Same next step as the confirmed branch, so status 9 does not need to know
                    // whether the insert happened.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 9
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Text = "Si"
                            },
                            new Entry._List._Options{
                                Text = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 9)
            {
                // Si restarts at status 1 with the name question. The previous employee's answers
                // remain in T_Variables until each step overwrites them with the new ones.
                if (Body.Text == "Si")
                {
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el nombre del empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    // Returning 1, not 0, skips the entry branch, which would only ask the same
                    // question again.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        Input = new Entry._Input()
                        {
                            Text = new Entry._Input._Text()
                            {
                                Placeholder = ""
                            }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any reply other than exactly Si closes the flow.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    // Status -1 with no Question: the response carries only the closing message,
                    // and a later request with -1 lands in the final else.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Reached for any status outside 0 to 9, including -1 and any negative or larger
                // number. It answers with the same closing message and Status -1, and stores
                // nothing.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Three-step read-only flow. Status 0 lists every employee, status 1 shows the chosen
        /// employee's details, and status 2 either lists again or ends. It writes nothing to the
        /// database and keeps no T_Variables, because the chosen employee number arrives directly
        /// in Body.Value at status 1.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Consultar([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            // Filled with one option per employee at statuses 0 and 2; on the other paths it stays
            // empty and is never sent.
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Loads every employee ordered by Nombre, so the pick list is alphabetical. With
                // no employees the list is empty and the question has no options.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    // Value carries Numero_Empleado, which status 1 matches against, while Text is
                    // the name shown to the user. Two employees with the same name are therefore
                    // told apart only by Value.
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas consultar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                // The question is a pick list built from the employees above; status 1 reads the
                // picked option's Value.
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Finds the employee whose Numero_Empleado equals the Value sent back from the
                // pick list. If several rows share that number, FirstOrDefaultAsync takes
                // whichever the database returns first. The message below reads the fields of the
                // result, so a matching employee is expected.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // Every field is HtmlEncoded before being joined with br tags. The Contacto de
                // emergencia line shows Numero_Emergencia, and the line after it shows
                // Nombre_Emergencia. The message also asks whether to look up another employee.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Esta es la informacion del empleado<br><br>Nombre: " + WebUtility.HtmlEncode(Empleado.Nombre) + @"<br>Numero de empleado: " + WebUtility.HtmlEncode(Empleado.Numero_Empleado) + @"<br>Telefono: " + WebUtility.HtmlEncode(Empleado.Telefono) + @"<br>Direccion: " + WebUtility.HtmlEncode(Empleado.Direccion) + @"<br>Correo: " + WebUtility.HtmlEncode(Empleado.Correo) + @"<br>Contacto de emergencia: " + WebUtility.HtmlEncode(Empleado.Numero_Emergencia) + @"<br>Nombre de contacto de emergencia: " + WebUtility.HtmlEncode(Empleado.Nombre_Emergencia) + @"<br><br>¿Le gustaria consultar otro empleado?"
                    }
                });
                Response.Answers = Messages;
                // Status 2 reads the Si or No reply to the question at the end of this message.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                // Text is set on these options, matching the Body.Text comparison
                                // at status 2.
                                Text = "Si"
                            },
                            new Entry._List._Options{
                                Text = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // Compares Body.Text with exactly Si. A match rebuilds the pick list and returns
                // to status 1; anything else ends the flow.
                if (Body.Text == "Si")
                {
                    // The list is reloaded from the database on each pass, so employees registered
                    // or renamed since the first list appear with their current data.
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas consultar?"
                        }
                    });
                    Response.Answers = Messages;
                    // Back to status 1, where the next pick is shown; the loop can repeat any
                    // number of times until the user answers something other than Si.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other reply closes the conversation with Status -1 and no question.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Any status other than 0, 1 or 2, including -1 after a finished flow, ends with
                // the closing message.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Five-step update of the Nombre field. Status 0 lists employees, and status 1 remembers
        /// the chosen employee by Id and shows the current value. Status 2 stores the new value and
        /// asks for confirmation, status 3 writes it on Si, and status 4 loops back or ends. State
        /// lives under Flow Empleados_Actualizar_Nombre with the variable names Empleado and Dato.
        /// Every reply, including the typed one, is read from Body.Value.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Nombre([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            // Used only at statuses 0 and 4, where the employee pick list is built.
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Same alphabetical list as in Consultar; the option Value carries the employee
                // number that status 1 resolves.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Resolves the picked option's Value, an employee number, to the employee entity.
                // Only its Id and current name are used from here on.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // The choice is stored as the numeric Id in the Number column rather than as the
                // employee number. Steps 2 and 3 then find the same row by primary key, regardless
                // of later changes to its other columns.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre" && u.Name == "Empleado").FirstOrDefaultAsync();
                // Create-or-update of the Empleado variable: a user who picks again, for example
                // after the loop at status 4, replaces the previous Id instead of adding a second
                // row.
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Nombre",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Must be saved before replying, because step 2 runs in another request and reads
                // this row from the database.
                await db.SaveChangesAsync();


                // Shows the current name, HtmlEncoded, so the user sees what will be replaced
                // before typing the new value.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Nombre) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                // Status 2 will store the typed reply as the pending new name.
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // The typed value is taken from Body.Value and stored as Dato. On a repeated pass
                // it overwrites the pending value of the previous update.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Nombre",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                // Saved before confirmation, so step 3 applies exactly the value shown in the
                // prompt below.
                await db.SaveChangesAsync();

                // Reads back the Empleado variable saved at status 1 and loads the employee by Id.
                // This relies on status 1 having run earlier for the same user and chat in this
                // flow.
                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre" && u.Name == "Empleado").FirstOrDefaultAsync();
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // The prompt pairs the current name from the database with the new value from this
                // request, both HtmlEncoded. Example: current Ana, typed Ana Maria, gives ¿Esta
                // seguro de reemplazar el dato de Ana a Ana Maria?
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Nombre) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                // Here the Si and No options carry Value, not Text, and status 3 tests Body.Value
                // accordingly.
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Exact, case-sensitive Si applies the change; any other value goes to the decline
                // branch.
                if (Body.Value == "Si")
                {
                    // The employee and the pending value are both re-read by their keys, because
                    // nothing from step 2 survives into this request.
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre" && u.Name == "Empleado").FirstOrDefaultAsync();
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre" && u.Name == "Dato").FirstOrDefaultAsync();

                    // The entity is tracked by this context, so assigning the property is enough
                    // for SaveChangesAsync to update that one row.
                    Empleado.Nombre = VariableDato.Text;
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    // Both outcomes lead to status 4, which offers to update another employee.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the employee keeps the old name. The Dato row stays stored until
                    // the next pass through step 2 overwrites it.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si returns to the pick list, freshly loaded and ordered by name, so an employee
                // just renamed appears at its new alphabetical position.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    // Back to status 1. The Empleado and Dato variables of the previous pass are
                    // overwritten as the user goes through the steps again.
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other reply ends the flow with Status -1 and no question.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4, including -1, fall here and end the flow without
                // touching the database.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Same five-step shape as Actualizar_Nombre, applied to Telefono. State lives under Flow
        /// Empleados_Actualizar_Telefono, so its Empleado and Dato variables never collide with
        /// those of the other update flows, even for the same user and chat.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Telefono([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Builds the employee pick list by name; the option Value is the employee number
                // that status 1 resolves.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Resolves the picked employee number to an entity whose Id is kept for the later
                // steps.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // Looks for this flow's Empleado variable; a first visit creates it, and later
                // visits update its Number.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Telefono" && u.Name == "Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Telefono",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Persisted so that statuses 2 and 3, in later requests, can find the chosen
                // employee by Id.
                await db.SaveChangesAsync();


                // Shows the current phone, HtmlEncoded, before asking for the replacement.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Telefono) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // The new phone arrives in Body.Value and is kept as this flow's Dato, overwriting
                // any earlier pending value.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Telefono" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Telefono",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                await db.SaveChangesAsync();

                // The chosen employee is found again through the Id saved at status 1, not through
                // the pick-list value.
                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Telefono" && u.Name == "Empleado").FirstOrDefaultAsync();
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // The confirmation shows the stored phone and the newly typed one side by side.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Telefono) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                // Si and No are sent as option Values; status 3 compares Body.Value with Si.
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Only an exact Si writes the new phone.
                if (Body.Value == "Si")
                {
                    // Employee and pending value are reloaded, because each request uses its own
                    // context.
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Telefono" && u.Name == "Empleado").FirstOrDefaultAsync();
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Telefono" && u.Name == "Dato").FirstOrDefaultAsync();

                    // The phone column takes the Dato text as it was stored at status 2.
                    Empleado.Telefono = VariableDato.Text;
                    // One UPDATE for the tracked employee; the Dato variable is left as it is.
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the phone stays unchanged and the flow still offers another update
                    // at status 4.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si rebuilds the pick list from the database and returns to status 1.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other answer closes the flow with Status -1.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4 end the flow with the closing message and store nothing.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Five-step update of Direccion, following the same steps as the other update flows. Its
        /// state is kept under Flow Empleados_Actualizar_Direccion.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Direccion([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Loads all employees by name for the pick list; an empty table yields a question
                // without options.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Matches the picked Value against Numero_Empleado to find the employee being
                // edited.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // Remembers the chosen employee's Id in this flow's Empleado variable, creating or
                // overwriting it.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Direccion" && u.Name == "Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Direccion",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Saved before the reply, since status 2 reads it back in its own request.
                await db.SaveChangesAsync();


                // Shows the current address so the user can compare it with the replacement.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Direccion) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // Stores the typed address from Body.Value as this flow's Dato.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Direccion" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Direccion",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                await db.SaveChangesAsync();

                // Finds the chosen employee again by the Id saved at status 1.
                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Direccion" && u.Name == "Empleado").FirstOrDefaultAsync();
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // The confirmation quotes both the current and the new address, HtmlEncoded.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Direccion) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                // Options carry Value Si and No, tested through Body.Value at status 3.
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Only an exact Si applies the new address.
                if (Body.Value == "Si")
                {
                    // Reloads the employee and the pending address by key, as this request has a
                    // fresh context.
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Direccion" && u.Name == "Empleado").FirstOrDefaultAsync();
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Direccion" && u.Name == "Dato").FirstOrDefaultAsync();

                    // Copies the stored address into the tracked employee entity.
                    Empleado.Direccion = VariableDato.Text;
                    // Persists the single-column change.
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the address is unchanged and the Dato row is simply left for the
                    // next pass.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si starts another update by listing the employees again.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Anything else ends the flow with Status -1.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4 end the flow with the closing message and change
                // nothing.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Five-step update of Numero_Emergencia. State lives under Flow
        /// Empleados_Actualizar_Numero_Emergencia, with the same Empleado and Dato variable names
        /// as the other update flows but a different Flow key.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Numero_Emergencia([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Pick list of all employees ordered by name, keyed by employee number.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Resolves the chosen employee number to the employee entity.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // Stores the employee's Id in this flow's Empleado variable, creating it on the
                // first visit.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Emergencia" && u.Name == "Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Numero_Emergencia",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Saved now so statuses 2 and 3 can locate the same employee.
                await db.SaveChangesAsync();


                // Shows the employee's current emergency number before asking for the new one.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Numero_Emergencia) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // Keeps the typed emergency number from Body.Value as this flow's pending Dato.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Emergencia" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Numero_Emergencia",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                await db.SaveChangesAsync();

                // Reloads the chosen employee through the Id stored at status 1.
                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Emergencia" && u.Name == "Empleado").FirstOrDefaultAsync();
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // Confirmation quoting the current and the new emergency number, both HtmlEncoded.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Numero_Emergencia) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Only an exact Si writes the change.
                if (Body.Value == "Si")
                {
                    // Employee and pending value are re-read by key in this request.
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Emergencia" && u.Name == "Empleado").FirstOrDefaultAsync();
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Emergencia" && u.Name == "Dato").FirstOrDefaultAsync();

                    // The emergency number column takes the pending Dato text.
                    Empleado.Numero_Emergencia = VariableDato.Text;
                    // Persists the update of this one employee.
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the emergency number stays as it was.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si lists the employees again for another update.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other reply ends the flow with Status -1.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4 end the flow and store nothing.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Five-step update of Correo, with state kept under Flow Empleados_Actualizar_Correo and
        /// the same five steps as the other update flows.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Correo([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Lists employees by name, each option's Value being its employee number.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Finds the employee for the picked employee number.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // Remembers that employee's Id under this flow's Empleado variable.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Correo" && u.Name == "Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Correo",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Saved before the reply so the next request sees it.
                await db.SaveChangesAsync();


                // Shows the current e-mail before asking for the new one.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Correo) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // The typed e-mail is kept as text in this flow's Dato.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Correo" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Correo",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                await db.SaveChangesAsync();

                // Locates the chosen employee again by the stored Id.
                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Correo" && u.Name == "Empleado").FirstOrDefaultAsync();
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // Confirmation quoting the current and the new e-mail, both HtmlEncoded.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Correo) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // An exact Si writes the new e-mail; any other value declines.
                if (Body.Value == "Si")
                {
                    // Reloads the employee and the pending e-mail by their keys.
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Correo" && u.Name == "Empleado").FirstOrDefaultAsync();
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Correo" && u.Name == "Dato").FirstOrDefaultAsync();

                    // Copies the pending text into the Correo column of the tracked entity.
                    Empleado.Correo = VariableDato.Text;
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the e-mail stays unchanged.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si lists the employees again from a fresh query.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other reply closes the flow with Status -1.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4 end the flow and change nothing.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Five-step update of Numero_Empleado, the value the pick lists use as option Value.
        /// Because status 1 stores the Id and not the number, steps 2 and 3 still find the row
        /// while its number is being replaced. Example: the option with Value E10 resolves to Id 7,
        /// and the user types E20. At status 3, row 7 gets Numero_Empleado E20, and the list at
        /// status 4 offers it under Value E20.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Numero_Empleado([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Pick list keyed by the current employee numbers, the same values this flow can
                // change.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Resolves the picked number to the employee whose number is about to be edited.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // The Id, not the number being edited, is what identifies the employee in the
                // later steps.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Empleado" && u.Name == "Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Numero_Empleado",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Saved so the next request can load the employee by primary key.
                await db.SaveChangesAsync();


                // Shows the current employee number before asking for the new one.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Numero_Empleado) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // Stores the typed number from Body.Value as this flow's Dato; it is kept as text,
                // like the column it replaces.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Empleado" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Numero_Empleado",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                await db.SaveChangesAsync();

                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Empleado" && u.Name == "Empleado").FirstOrDefaultAsync();
                // Found through the stored Id, which stays the same however the number changes.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // Confirmation quoting the current and the new employee number, both HtmlEncoded.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Numero_Empleado) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Only an exact Si writes the new number.
                if (Body.Value == "Si")
                {
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Empleado" && u.Name == "Empleado").FirstOrDefaultAsync();
                    // Loads by Id, because the employee number may already differ from the one
                    // shown in the original list.
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Numero_Empleado" && u.Name == "Dato").FirstOrDefaultAsync();

                    // Replaces the number that Consultar and the other pick lists use as each
                    // employee's option Value.
                    Empleado.Numero_Empleado = VariableDato.Text;
                    // After this save, later lookups at status 1 of every flow see the new number.
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the employee keeps the old number.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si lists the employees again, now with any updated numbers as option Values.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other reply ends the flow with Status -1.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4 end the flow and store nothing.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }

        /// <summary>
        /// Five-step update of Nombre_Emergencia, with state kept under Flow
        /// Empleados_Actualizar_Nombre_Emergencia and the same five steps as the other update
        /// flows.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> Actualizar_Nombre_Emergencia([FromBody] Message Body)
        {
            using lorvilixContext db = new lorvilixContext();
            List<LorviLix.Classes.Return.Message> Messages = new List<LorviLix.Classes.Return.Message>();
            List<Entry._List._Options> OptionList = new List<Entry._List._Options>();
            Return Response = new Return();

            if (Body.Status == 0)
            {
                // Lists all employees alphabetically, keyed by employee number.
                List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                foreach (var i in Empleados)
                {
                    OptionList.Add(new Entry._List._Options
                    {
                        Value = i.Numero_Empleado,
                        Text = i.Nombre
                    });
                }

                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "¿Cual es el empleado que buscas actualizar?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 1
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = OptionList
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 1)
            {
                // Resolves the chosen employee number to the employee entity.
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Numero_Empleado == Body.Value).FirstOrDefaultAsync();

                // Keeps the employee's Id in this flow's Empleado variable, creating or
                // overwriting it.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre_Emergencia" && u.Name == "Empleado").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Nombre_Emergencia",
                        Name = "Empleado",
                        Number = Empleado.Id
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Number = Empleado.Id;
                }
                // Saved before replying so statuses 2 and 3 can read it.
                await db.SaveChangesAsync();


                // Shows the current emergency contact name before asking for the new one.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"Actualmente es " + WebUtility.HtmlEncode(Empleado.Nombre_Emergencia) + @" ¿Cual sera el nuevo dato?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 2
                };
                Response.Question = new Entry()
                {
                    Input = new Entry._Input()
                    {
                        Text = new Entry._Input._Text()
                        {
                            Placeholder = ""
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 2)
            {
                // Stores the typed contact name from Body.Value as this flow's Dato.
                T_Variables Variable = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre_Emergencia" && u.Name == "Dato").FirstOrDefaultAsync();
                if (Variable == null)
                {
                    Variable = new T_Variables
                    {
                        User = Body.Username,
                        Chat = Body.Chatusername,
                        Flow = "Empleados_Actualizar_Nombre_Emergencia",
                        Name = "Dato",
                        Text = Body.Value
                    };
                    db.T_Variables.Add(Variable);
                }
                else
                {
                    Variable.Text = Body.Value;
                }
                await db.SaveChangesAsync();

                // Reloads the chosen employee by the Id saved at status 1.
                T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre_Emergencia" && u.Name == "Empleado").FirstOrDefaultAsync();
                T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();

                // Confirmation quoting the current and the new contact name, both HtmlEncoded.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = @"¿Esta seguro de reemplazar el dato de " + WebUtility.HtmlEncode(Empleado.Nombre_Emergencia) + @" a " + WebUtility.HtmlEncode(Body.Value) + @"?"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = 3
                };
                Response.Question = new Entry()
                {
                    List = new Entry._List()
                    {
                        Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                    }
                };
                return Ok(Response);
            }
            else if (Body.Status == 3)
            {
                // Only an exact Si writes the new contact name.
                if (Body.Value == "Si")
                {
                    T_Variables VariableEmpleado = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre_Emergencia" && u.Name == "Empleado").FirstOrDefaultAsync();
                    T_Empleados Empleado = await db.T_Empleados.Where(u => u.Id == VariableEmpleado.Number).FirstOrDefaultAsync();
                    T_Variables VariableDato = await db.T_Variables.Where(u => u.User == Body.Username && u.Chat == Body.Chatusername && u.Flow == "Empleados_Actualizar_Nombre_Emergencia" && u.Name == "Dato").FirstOrDefaultAsync();

                    // The contact name column takes the pending Dato text.
                    Empleado.Nombre_Emergencia = VariableDato.Text;
                    // Persists the change to this one employee.
                    await db.SaveChangesAsync();

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "✅El dato fue actualizado correctamente✅, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Declined: the contact name is left unchanged.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "De acuerdo, el dato no sera actualizado, ¿Le gustaria actualizar otro empleado?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 4
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = new List<Entry._List._Options>() {
                            new Entry._List._Options{
                                Value = "Si"
                            },
                            new Entry._List._Options{
                                Value = "No"
                            }
                        }
                        }
                    };
                    return Ok(Response);
                }
            }
            else if (Body.Status == 4)
            {
                // Si lists the employees again for another update.
                if (Body.Value == "Si")
                {
                    List<T_Empleados> Empleados = await db.T_Empleados.OrderBy(u => u.Nombre).ToListAsync();
                    foreach (var i in Empleados)
                    {
                        OptionList.Add(new Entry._List._Options
                        {
                            Value = i.Numero_Empleado,
                            Text = i.Nombre
                        });
                    }

                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "¿Cual es el empleado que buscas actualizar?"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = 1
                    };
                    Response.Question = new Entry()
                    {
                        List = new Entry._List()
                        {
                            Options = OptionList
                        }
                    };
                    return Ok(Response);
                }
                else
                {
                    // Any other reply closes the flow with Status -1.
                    Messages.Add(new LorviLix.Classes.Return.Message
                    {
                        Text = new LorviLix.Classes.Return.Message._Text
                        {
                            Text = "Flujo finalizado, puede comenzar de nuevo"
                        }
                    });
                    Response.Answers = Messages;
                    Response.Parameters = new LorviLix.Classes.Return.Options
                    {
                        Status = -1
                    };
                    return Ok(Response);
                }
            }
            else
            {
                // Statuses outside 0 to 4 end the flow with the closing message and touch no data.
                Messages.Add(new LorviLix.Classes.Return.Message
                {
                    Text = new LorviLix.Classes.Return.Message._Text
                    {
                        Text = "Flujo finalizado, puede comenzar de nuevo"
                    }
                });
                Response.Answers = Messages;
                Response.Parameters = new LorviLix.Classes.Return.Options
                {
                    Status = -1
                };
                return Ok(Response);
            }
        }
    }
}
