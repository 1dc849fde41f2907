namespace BrataRex.Data.Object
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Reflection;
	using System.ComponentModel;
	using System.Collections.Generic;

	using BrataRex.Data.Enumerators;	

	/// <summary>
	/// Funktionalitäten für die Basisobjekte.
	/// </summary>
	public abstract class BaseFunction
	{
		private Font font;

		/// <summary>
		/// Der Aktuelle Zustand des Objektes.
		/// </summary>
		protected bool state = false;

		/// <summary>
		/// Gibt den Status des Textes zurück.
		/// </summary>
		[Description("")]
		[DisplayName("Status")]
		public virtual string GetStatusText
		{
			// Each read calls the abstract StatusText(), so subclasses decide the text on every
			// read.
			get { return StatusText(); }
		}

		/// <summary>
		/// Gibt den aktuellen Zustand des Textes zurück.
		/// </summary>
		/// <returns>StatusText.</returns>
		protected abstract string StatusText();

		/// <summary>
		/// Gibt die aktuelle Farbe des Textes zurück.
		/// </summary>
		/// <param name="position">aktueller Zustand.</param>
		/// <returns>Farbe.</returns>
		protected abstract Color CurrentColor(object position);

		/// <summary>
		/// Die Schriftart des Objektes.
		/// </summary>
		public virtual Font Font
		{
			get { return this.font; }
			set { this.font = value; }
		}

		/// <summary>
		/// Der Status des Textes.
		/// </summary>
		/// <param name="bildmode">Gibt an, ob es sich um einen virutellen Baustein handelt.</param>
		/// <returns>Statustext der Funktion aus dem Projekt.</returns>
		public virtual string StatusText(bool bildmode)
		{
			return this.GetStatusText;
		}

		/// <summary>
		/// Gibt die aktuelle Farbe des Objektes.
		/// </summary>
		/// <param name="state">Zustand des Bausteins.</param>
		/// <returns>Farbe</returns>
		public virtual System.Drawing.Color GetCurrentColor(bool state)
		{
			// This stores the state passed in, so later calls to GetCurrentState() return it. The
			// colour and the state stay in step only through this call.
			this.state = state;
			return this.CurrentColor(state);
		}

		/// <summary>
		/// Zeit des Ereignisses.
		/// </summary>
		public abstract string EventTime {get;set;}

		/// <summary>
		/// ID des Ereignisses.
		/// </summary>
		public abstract string EventID {get;set;}

		/// <summary>
		/// Gibt den aktuellen Zustand des Bausteins zurück
		/// </summary>
		/// <returns>True, wenn der Zustand gesetzt ist, sonst False.</returns>
		public bool GetCurrentState()
		{
			return state;
		}

		/// <summary>
		/// Gibt die gewünschte Eigenschaften des Objektes als Liste zurück.
		/// </summary>
		/// <param name="propertiesList">Eigenschaftenliste.</param>
		/// <returns>Liste wird zurückgegeben.</returns>
		public ArrayList GetListText(List<Property> propertiesList) 
		{
			// The result is positional, one entry per requested property. A missing property adds
			// "" so the columns stay aligned.
			ArrayList list = new ArrayList();
			
			
			foreach(Property property in propertiesList) 
			{
				try 
				{
					// Properties are looked up by name on the runtime type, so subclass properties
					// are found as well.
					PropertyInfo propertyInfo = this.GetType().GetProperty(property.PropertyName);
					if(propertyInfo == null) 
					{
						list.Add("");
					}
					else 
					{
						list.Add(propertyInfo.GetValue(this, null));
					}
				}
				catch(Exception) 
				{			
					// Any failure, such as a getter throwing, discards the whole row and returns
					// null, not a partial list.
					return null;
				}
			}
			return list;
		}

		/// <summary>
		/// Gibt die gewünschte Eigenschaften des Objektes als Liste zurück.
		/// </summary>
		/// <param name="propertiesList">Eigenschaftenliste.</param>
		/// <returns>Liste wird zurückgegeben.</returns>
		public string[] GetListText2(List<Property> propertiesList)
		{
			List<string> list = new List<string>();


			foreach (Property property in propertiesList)
			{
				try
				{
					PropertyInfo propertyInfo = this.GetType().GetProperty(property.PropertyName);
					if (propertyInfo == null)
					{
						list.Add("");
					}
					else
					{
						object str = propertyInfo.GetValue(this, null);
						// A property value of null gives an empty entry.
						list.Add(str == null ? "" : str.ToString());
					}
				}
				catch (Exception)
				{
					return null;
				}
			}
			return list.ToArray();
		}
	}
}
