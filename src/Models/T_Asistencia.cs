/*
 * One attendance row for an employee, stamped with the date and time.
 */
using System;

namespace LorviLix.Models
{
    public class T_Asistencia
    {
        public int Id { get; set; }
        public int Empleado_Id { get; set; }
        public DateTime Fecha_Ingreso { get; set; }
        // 1 Entrada, 2 Salida
        public int Tipo { get; set; }
    }
}
