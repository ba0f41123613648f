/*
 * Exception that carries a code-line marker and folds that marker, plus up to two levels of
 * inner-exception messages, into Message. When the caller passes no marker, the constructor copies
 * the shared static GlobalCodeLine and then appends a tag to it, so the static value shows it has
 * been read.
 */
using System;

namespace Pelranix.Components.Extensions.Exceptions
{
    public class PelranixException : Exception
    {
        private string m_CodeLine = string.Empty;

        /// <summary>
        /// A single static value is shared by every instance and thread, and the constructor both
        /// reads and changes it.
        /// </summary>
        private static string s_GlobalCodeLine = string.Empty;

        public static string GlobalCodeLine
        {
            get => PelranixException.s_GlobalCodeLine;
            set => PelranixException.s_GlobalCodeLine = value;
        }

        public string CodeLine
        {
            get => m_CodeLine;
            set { if (value != m_CodeLine) m_CodeLine = value; }
        }

        public PelranixException(string message, Exception innerException = null, string codeLine = "") : base(message, innerException)
        {
            m_CodeLine = codeLine;
            if (string.IsNullOrWhiteSpace(m_CodeLine))
            {
                // Fallback
                m_CodeLine = s_GlobalCodeLine;
                // The tag is appended after the copy, so this exception keeps the untagged value;
                // a later fallback without resetting GlobalCodeLine gets the tagged text, and each
                // further fallback adds another tag.
                s_GlobalCodeLine += " <read by PelranixException>";
            }
        }

        public override string Message
        {
            get
            {
                string retval = base.Message;
                if (!string.IsNullOrWhiteSpace(m_CodeLine))
                    retval += string.Format(" <CodeLine={0}> ", m_CodeLine);

                // Message output has the form "text <CodeLine=x>  <InnerException=y> ", with the
                // marker part present only when CodeLine is not blank.
                if (InnerException != null)
                {
                    retval += string.Format(" <InnerException={0}> ", InnerException.Message);
                    // Only two inner levels are shown, and any deeper exceptions are left out of
                    // Message.
                    if (InnerException.InnerException != null)
                    {
                        retval += string.Format(" <Inner-InnerException={0}> ", InnerException.InnerException.Message);
                    }
                }

                return retval;
            }
        }
    }
}
