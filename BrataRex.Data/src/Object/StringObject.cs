/*
 * Is a BaseFunction item that carries only text. Its status text, event time and event ID are
 * always empty strings, and its color is always black whatever the position. Assignments to
 * EventTime and EventID are discarded.
 */
using System;

namespace BrataRex.Data.Object
{
    public class StringObject :BaseFunction
    {

        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        protected override string StatusText()
        {
            return "";
        }

        public StringObject(string text)
        {
            this.text = text;
        }

        protected override System.Drawing.Color CurrentColor(object position)
        {
            return System.Drawing.Color.Black;
        }

        public override string EventTime
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        public override string EventID
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

    }
}
