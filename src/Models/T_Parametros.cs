/*
 * Named text settings looked up by Parametro; one is seeded.
 */
namespace LorviLix.Models
{
    public class T_Parametros
    {
        public int Id { get; set; }
        public string Parametro { get; set; }
        public string Text { get; set; }
    }
}
