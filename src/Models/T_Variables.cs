/*
 * A named value kept per user, chat and flow, as text or an optional number.
 */
namespace LorviLix.Models
{
    public class T_Variables
    {
        public int Id { get; set; }
        public string User { get; set; }
        public string Chat { get; set; }
        public string Flow { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public int? Number { get; set; }
    }
}
