/*
 * Models a user object whose status text is the user's name, taken as text from the live update in
 * InitDynamic. It is filled from a row or from a USER element, where every attribute goes to the
 * general Set(name, value) overload. It is written back as a USER element with only the base
 * attributes. It never alarms, always reports a numeric value of 1, and always shows the scheme's
 * on color.
 */
using System;
using System.Drawing;
using BrataRex.Data.Enumerators;
using System.Xml;
using BrataRex.Common.Functions;
using BrataRex.Common.LanguageResourceManager;
using BrataRex.Settings;

namespace BrataRex.Data.Object
{
    public class User : Base
    {
        /// <summary>
        /// Användarnamnet i strängformat.
        /// </summary>
        string currentValue = "";
        private Color onColor;
        private Color offColor;

        public override bool Set(object[] o)
        {
            try
            {
                base.Set(o);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts only a USER element with attributes. There are no user-specific attributes, so
        /// each one is passed to Set(name, value).
        /// </summary>
        public bool Set(XmlNode Node)
        {
            if (Node.NodeType != XmlNodeType.Element)
                return false;
            if (Node.Name != "USER")
                return false;
            if (Node.Attributes == null)
                return false;

            string attributeName, attributeValue;
            XmlAttributeCollection attrList = Node.Attributes;
            for (int i = 0; i < attrList.Count; i++)
            {
                attributeName = attrList.Item(i).Name;
                attributeValue = attrList.Item(i).Value;

                Set(attributeName, attributeValue);
            }
            return true;
        }
        public override bool Get(XmlTextWriter writer)
        {
            writer.WriteStartElement("USER");
            base.Get(writer);
            writer.WriteEndElement();
            return true;
        }
        public override bool InitDynamic(DynamicList.Dynamic dyn)
        {
            if (ObjectID != dyn.ObjectID)
                return false;
            // The value is kept as text because it is a name, and only an update with this
            // ObjectID is applied.
            CurrentValue = dyn.CurrenValue;
            ManualPosition = dyn.Manuel;
            return base.InitDynamic(dyn);
        }
        /// <summary>
        /// Användarnamnet i stängformat.
        /// </summary>
        public string CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }

        public override double GetCurrentValue
        {
            // Fixed at 1 whatever the user name is.
            get { return 1; }
        }

        public User()
        {
            objectTypeName = LM.Text("Användare");
            SetSettingsScheme();
            ObjectType = ObjectType.User;
        }

        void SetSettingsScheme()
        {
            onColor = ColorScheme.Object.User.OnColor;
            offColor = ColorScheme.Object.User.OffColor;
            Font = FontScheme.Object.User;
        }

        protected override string StatusText()
        {
            return currentValue;
        }

        protected override Color CurrentColor(object position)
        {
            // The scheme is re-read on each call, and the on color is returned whatever the
            // position.
            SetSettingsScheme();
            return onColor;
        }

        public override bool CanAlarm()
        {
            return false;
        }
        public override bool IsAlarm()
        {
            return false;
        }
        public override bool IsNotAcknowledge()
        {
            return false;
        }

        protected override string StatusTextFromEventCode()
        {
            // A LOGON event gives the fixed text inloggad, which is not passed through LM.Text;
            // other events give an empty string.
            if (EventCode == "LOGON")
                return "inloggad";
            return "";
        }

        protected override Color CurrentColorFromEventCode()
        {
            return Color.Gray;
        }

        #region UNNECESSARY
        /// <summary>
        /// Both limits read 0, and their setters discard the value.
        /// </summary>
        public override double MinLimit
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public override double MaxLimit
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        #endregion
    }
}
