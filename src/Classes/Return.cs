/*
 * Shapes the reply sent back to the chat platform: messages to show, the next question and the
 * flow status. ASP.NET Core writes the properties in camelCase JSON, which is how the tests read
 * parameters.status, answers[].text.text and file.fileName.
 */
using System.Collections.Generic;

namespace LorviLix.Classes
{
    // Siguientes mensajes, pregunta y estado que se regresan a la plataforma de chat
    public class Return
    {
        public List<Message> Answers { get; set; }
        public Entry Question { get; set; }
        public Options Parameters { get; set; }

        public class Message
        {
            public _Text Text { get; set; }
            public _File File { get; set; }

            public class _Text
            {
                public string Text { get; set; }
            }

            public class _File
            {
                /// <summary>
                /// A byte array is written to JSON as a base64 string, so the receiver has to
                /// decode it.
                /// </summary>
                public byte[] Content { get; set; }
                public string FileName { get; set; }
            }
        }

        /// <summary>
        /// The next question is a choice list, a text, password or date input, or a file request;
        /// the tests read list options and the password input.
        /// </summary>
        public class Entry
        {
            public _List List { get; set; }
            public _Input Input { get; set; }
            public _File File { get; set; }

            public class _List
            {
                public List<_Options> Options { get; set; }

                public class _Options
                {
                    public string Value { get; set; }
                    public string Text { get; set; }
                }
            }

            public class _Input
            {
                public _Text Text { get; set; }
                public _Password Password { get; set; }
                public _Date Date { get; set; }

                public class _Text
                {
                    public string Placeholder { get; set; }
                }

                public class _Password
                {
                    public string Placeholder { get; set; }
                }

                public class _Date
                {
                    public string Value { get; set; }
                }
            }

            public class _File
            {
                public string Label { get; set; }
                public bool Multiple { get; set; }
            }
        }

        public class Options
        {
            /// <summary>
            /// The tests send this value back as the status of their next post.
            /// </summary>
            public int Status { get; set; }
        }
    }
}
