namespace LorviLix.Models
{
    public class T_Tratamientos_Pasos
    {
        public int Id { get; set; }
        public int Tratamiento_Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        // 1 si el paso requiere un archivo de evidencia
        public int Evidencia { get; set; }
        public string Evidencia_Mensaje { get; set; }
    }
}
