/*
 * Holds one answer the chat platform posts to a flow step: the step status, user and chat names,
 * the chosen value, the typed text and any uploaded files.
 */
using System.Collections.Generic;

namespace LorviLix.Classes
{
    // Respuesta del usuario que envia la plataforma de chat
    public class Message
    {
        public int Status { get; set; }
        public string Username { get; set; }
        public string Chatusername { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }
        public List<_Files> Files { get; set; }

        public class _Files
        {
            public string Filename { get; set; }
            public byte[] Content { get; set; }
        }
    }
}
