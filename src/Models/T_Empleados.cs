/*
 * Employee record; Numero_Empleado is the code typed to clock in and the value offered in the
 * Consultar list.
 */
namespace LorviLix.Models
{
    public class T_Empleados
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Telefono { get; set; }
        public string Direccion { get; set; }
        public string Numero_Empleado { get; set; }
        public string Correo { get; set; }
        public string Numero_Emergencia { get; set; }
        public string Nombre_Emergencia { get; set; }
    }
}
