/*
 * A treatment whose closing message ends the text of a finished run.
 */
namespace LorviLix.Models
{
    public class T_Tratamientos
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Welcome_Message { get; set; }
        public string Closing_Message { get; set; }
    }
}
