/*
 * One run of a treatment; the treatment tests expect End_Date set once every step is done.
 */
using System;

namespace LorviLix.Models
{
    public class T_Tratamientos_Usuarios
    {
        public int Id { get; set; }
        public int User_ID { get; set; }
        public int Tratamiento_Id { get; set; }
        public DateTime Start_Date { get; set; }
        public DateTime? End_Date { get; set; }
    }
}
