/*
 * Progress of one step inside a treatment run; for an evidence step, Evidencia_Ruta keeps the
 * saved file name only, not its folder.
 */
using System;

namespace LorviLix.Models
{
    public class T_Tratamientos_Usuarios_Pasos
    {
        public int Id { get; set; }
        public int Tratamiento_Usuario_Id { get; set; }
        public int Massage_Step_ID { get; set; }
        // 0 pendiente, 1 realizado
        public int Status { get; set; }
        public DateTime? Started_Date { get; set; }
        public DateTime? Completed_Date { get; set; }
        public string Evidencia_Ruta { get; set; }
    }
}
