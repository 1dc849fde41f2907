using System;
using System.Collections;
using System.Collections.Generic;


using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;

namespace BrataRex.Data.Object
{
    /// <summary>
    /// Base class for building address search patterns of the form "&lt;type prefix&gt;&lt;ccu
    /// number&gt;-&lt;module&gt;-&lt;position&gt;&lt;io&gt;". Subclasses set the prefix, type and
    /// number; the base instance leaves them empty.
    /// </summary>
    public class Address
    {
        /// <summary>
        /// CCU-ID, ContollerCCU-Knummer, 3-Stellen.
        /// </summary>
        protected string ccuNumber;

        /// <summary>
        /// CCU-Typ.
        /// </summary>
        protected AddressFinder.CCUType ccuType;

        /// <summary>
        /// Gibt den CCU-Typ zurück.
        /// </summary>
        public AddressFinder.CCUType CCUType
        {
            get { return ccuType; }
        }

        /// <summary>
        /// Pattern used by IsMatch. It is empty on instances built with the parameterless
        /// constructor, so those never filter by themselves.
        /// </summary>
        private string searchString = "";
        protected string stringCCUType = "";

        /// <summary>
        /// Konstruktor der AdressClass.
        /// </summary>
        public Address()
        {
        }

        /// <summary>
        /// Konstruktor der AdressClass.
        /// Wir suchen nach bestimmten Bausteinen in der Datenbasis.
        /// </summary>
        /// <param name="searchString">Suchmuster des Bausteins.</param>
        public Address(string searchString)
        {
            this.searchString = searchString;
        }

        /// <summary>
        /// Prüft ob Adresse mit der obj.Adress formatiert ist.
        /// </summary>
        /// <param name="obj">Element der ArrayList.</param>
        /// <returns>Gibt false zurück wenn das Element nicht existiert.</returns>
        private bool IsMatch(Base obj)
        {
            // This is a substring test, not a prefix test. "LS920 1" also matches "LS920 12-..."
            // and "LS920 123-...".
            return obj.Address.Contains(searchString);
        }

        /// <summary>
        /// Suche ein Bauteilelement auf CCU Ebene.
        /// </summary>
        /// <param name="list">Spezifische Gruppe der Datenbasis.</param>
        /// <returns>Gibt eine Liste von Bausteinen zurück.</returns>
        public List<Base> GetObjects(List<Base> list)
        {
            // A throwaway Address carries the composed pattern because FindAll takes a predicate
            // with no extra argument. With no separator after the number, a short CCU number can
            // match longer ones.
            return list.FindAll(new Address(this.stringCCUType + this.ccuNumber).IsMatch);
        }

        /// <summary>
        /// Suche ein Bauteilelement einer bestimmten Modulnummer.
        /// </summary>
        /// <param name="moduleNumber">Modulnummer 10,20, usw.</param>
        /// <param name="list">Spezifische Gruppe der Datenbasis.</param>
        /// <returns>Gibt eine Liste von Bausteinen zurück.</returns>
        public List<Base> GetObjects(string moduleNumber, List<Base> list)
        {
            // The module is joined with '-', for example "LS920 " + "012" + "-" + "10" gives
            // "LS920 012-10". Module "1" would also match "-10" and "-12".
            return list.FindAll(new Address(this.stringCCUType + this.ccuNumber + "-" + moduleNumber).IsMatch);
        }

        /// <summary>
        /// Suche ein Bauteilelement in einer bestimmten Modulnummer und Position.
        /// </summary>
        /// <param name="moduleNumber">Modulnummer 10,20, usw.</param>
        /// <param name="modulePosition">Position im Baustein 1,2,...7</param>
        /// <param name="list">Spezifische Gruppe der Datenbasis.</param>
        /// <returns>Gibt eine Liste von Bausteinen zurück.</returns>
        public List<Base> GetObjects(string moduleNumber, string modulePosition, List<Base> list)
        {
            // For example, module "10" and position "3" give "LS920 012-10-3".
            return list.FindAll(new Address(this.stringCCUType + this.ccuNumber + "-" + moduleNumber + '-' + modulePosition).IsMatch);
        }

        /// <summary>
        /// Suche in einer Datenbasis ein Bauteil.
        /// </summary>
        /// <param name="moduleNumber">Modulnummer 10,20, usw.</param>
        /// <param name="modulePosition">Position im Baustein 1,2,...7.</param>
        /// <param name="io">io Bit im Byte 0...7.</param>
        /// <param name="list">Spezifische Gruppe der Datenbasis.</param>
        /// <returns>Baustein wird zurückgeliefert.</returns>
        public Base GetObject(string moduleNumber, string modulePosition, int io, List<Base> list)
        {
            // The io bit comes straight after the position with no separator, for example position
            // "3" and io 5 give "...-10-35". Find returns the first match or null.
            return list.Find(new Address(this.stringCCUType + this.ccuNumber + "-" + moduleNumber + '-' + modulePosition + io.ToString()).IsMatch);
        }
    }

    /// <summary>
    /// Adressklasse für Avalon Carbon.
    /// </summary>
    public class AdressAvalonCarbone
        : Address
    {
        /// <summary>
        /// Konstruktor der AdressClass.
        /// </summary>
        /// <param name="ccuNumber">Ducnummer.</param>
        public AdressAvalonCarbone(string ccuNumber)
        {
            // Carbon and LS920 on Avalon share the "AVALON " prefix. Only ccuType tells them
            // apart, and AddressFinder.IsMatch does that by address length.
            this.ccuType = AddressFinder.CCUType.AvalonCarbon;
            this.stringCCUType = "AVALON ";
            this.ccuNumber = ccuNumber;
        }
    }

    /// <summary>
    /// Adressklasse für Avalon LS920.
    /// </summary>
    public class AdressAvalonLS920
        : Address
    {
        /// <summary>
        /// Konstruktor der AdressClass.
        /// </summary>
        /// <param name="ccuNumber">Ducnummer.</param>
        public AdressAvalonLS920(string ccuNumber)
        {
            this.ccuType = AddressFinder.CCUType.AvalonLS920;
            this.stringCCUType = "AVALON ";
            this.ccuNumber = ccuNumber;
        }
    }

    /// <summary>
    /// Adressklasse für LS920.
    /// </summary>
    public class AdressLS920
        : Address
    {
        /// <summary>
        /// Konstruktor der AdressClass.
        /// </summary>
        /// <param name="ccuNumber">Ducnummer.</param>
        public AdressLS920(string ccuNumber)
        {
            this.ccuType = AddressFinder.CCUType.LS920;
            this.stringCCUType = "LS920 ";
            this.ccuNumber = ccuNumber;
        }
    }

    /// <summary>
    /// Klasse zur Bestimmung eines Suchmusters beim finden von Bauteilen.
    /// </summary>
    public class AddressFinder
    {
        /// <summary>
        /// Typ der CCU Variante im Falle eine MixSystems.
        /// </summary>
        public enum CCUType
        {
            /// <summary>
            /// Avalon (4) is returned only by GetCCUType, which cannot tell the two Avalon variants
            /// apart. No Address subclass uses it.
            /// </summary>
            None = 0,
            AvalonLS920 = 1,
            AvalonCarbon = 2,
            LS920 = 3,
            Avalon = 4
        } 

        private CCUType ccuType;

        private string searchString = "";

        /// <summary>
        /// Konstruktor der AdressClass.
        /// Wir suchen nach bestimmten Bausteinen in der Datenbasis.
        /// </summary>
        /// <param name="searchString">Suchmuster des Bausteins.</param>
        /// <param name="ccuType">CCU-Type. LS920,AvalonCarbone oder AvalonLS920.</param>
        private AddressFinder(string searchString, CCUType ccuType)
        {
            this.searchString = searchString;
            this.ccuType = ccuType;
        }

        /// <summary>
        /// Gibt die Ducnummer von der Ducadresse zurück.
        /// </summary>
        /// <param name="address">Ducadresse.</param>
        /// <returns>Gibt die Ducnummer von der Ducadresse zurück.</returns>
        public static string GetCCUNumber(string address)
        {
            // "AVALON " is 7 characters, so the 3-digit number sits at index 7 to 9 and needs a
            // length of at least 10. Example: "AVALON 012-..." gives "012".
            if(address.Contains("AVALON ") && address.Length >= 10) 
            {
                return address.Substring(7, 3);
            }
            else if(address.Contains("LS920 ") && address.Length >= 9)
            {
                return address.Substring(6, 3);
            }
            // Unknown or too-short addresses return "0", not null.
            return "0";
        }

        /// <summary>
        /// Gibt den CCU-Typ des Objektes. LS920,Avalon.
        /// </summary>
        /// <param name="address">Ducadresse.</param>
        /// <returns>CCU-Typ.</returns>
        public static CCUType GetCCUType(string address)
        {
            // LS920 is checked first, so an address holding both markers counts as LS920.
            if (address.Contains("LS920 "))
            {
                return CCUType.LS920;
            }
            else if (address.Contains("AVALON "))
            {
                return CCUType.Avalon;
            }
            else 
            {
                return CCUType.None;
            }
        }

        /// <summary>
        /// Suche die gewünschte Ducadresse.
        /// </summary>
        /// <param name="addressList">Liste von Ducadressen.</param>
        /// <param name="ccuType">Typ der CCU.</param>
        public static Address GetAddressFromList(List<Address> addressList, CCUType ccuType)
        {
            // Returns the first address of the requested type. Returns null when none matches or
            // the list is empty.
            foreach (Address address in addressList)
            {
                if (address.CCUType == ccuType)
                {
                    return address;
                }
            }
            return null;
        }

        /// <summary>
        /// Sucht die Adresse der CCU.
        /// </summary>
        /// <param name="ducNr">Ducnummer.</param>
        /// <param name="list">Datenbasis.</param>
        /// <returns>Gibt die Ducadresse zurück.</returns>
        public static Address SearchCCUTypeOld(string ducNr, List<Base> list) 
        {
            // The first matching type wins, in the order AvalonLS920, AvalonCarbon, LS920. Only
            // one Address is returned even if several types exist for this number.
            if(list.Find(new AddressFinder("AVALON " + ducNr +"-", CCUType.AvalonLS920).IsMatch) != null)
            {
                return new AdressAvalonLS920(ducNr);
            }
            else if(list.Find(new AddressFinder("AVALON " + ducNr +"-", CCUType.AvalonCarbon).IsMatch) != null)
            {
                return new AdressAvalonCarbone(ducNr);
            }
            else if(list.Find(new AddressFinder("LS920 " + ducNr + "-", CCUType.LS920).IsMatch) != null)
            {
                return new AdressLS920(ducNr);
            }
            else 
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike SearchCCUTypeOld, this collects every type found for the number. The list is
        /// empty, never null, when nothing matches.
        /// </summary>
        public static List<Address> SearchCCUType(string ducNr, List<Base> list)
        {
            List<Address> adressList = new List<Address>();
            if (list.Find(new AddressFinder("AVALON " + ducNr + "-", CCUType.AvalonLS920).IsMatch) != null)
            {
                adressList.Add(new AdressAvalonLS920(ducNr));
            }
            if (list.Find(new AddressFinder("AVALON " + ducNr + "-", CCUType.AvalonCarbon).IsMatch) != null)
            {
                adressList.Add(new AdressAvalonCarbone(ducNr));
            }
            if (list.Find(new AddressFinder("LS920 " + ducNr + "-", CCUType.LS920).IsMatch) != null)
            {
                adressList.Add(new AdressLS920(ducNr));
            }
            return adressList;
        }

        public static List<Base> ConvertArrayListToListBase(ArrayList list)
        {
            List<Base> result = new List<Base>();
            // Each element is cast to Base, so a non-Base entry throws InvalidCastException.
            foreach (Base obj in list)
            {
                result.Add(obj);
            }
            return result;
        }

        /// <summary>
        /// Prüft ob Adresse mit der obj.Adress formatiert ist.
        /// </summary>
        /// <param name="obj">Element der ArrayList.</param>
        /// <returns>Gibt false zurück wenn das Element nicht existiert.</returns>
        private bool IsMatch(Base obj)
        {
            // "-000" addresses are excluded for both Avalon variants. Carbon needs a total length
            // of 16 and AvalonLS920 needs 17. LS920 uses only the substring test. Type None always
            // returns false.
            if (obj.Address.Contains(this.searchString))
            {
                if (this.ccuType == CCUType.LS920)
                {
                    return obj.Address.Contains(this.searchString);
                }
                else if (this.ccuType == CCUType.AvalonCarbon || this.ccuType == CCUType.AvalonLS920)
                {
                    if (obj.Address.Contains("-000"))
                    {
                        return false;
                    }
                    else
                    {
                        if (this.ccuType == CCUType.AvalonCarbon)
                        {
                            return obj.Address.Length == 16 && obj.Address.Contains(this.searchString);
                        }
                        return obj.Address.Length == 17 && obj.Address.Contains(this.searchString);
                    }
                }
            }
            return false;
        }
    }
}
