namespace BrataRex.Data.Enumerators
{
    /// <summary>
    /// This enumerator contains events how they are stored in the database or generated from the Server
    /// The Value must match the stored value in the database
    /// </summary>
    public enum Event
    {
        MANOVER_FRAN,						// Objekt givet 0 signal
        MANOVER_TILL,						// Objekt givet 1 signal
        INDIKERING_TILL,					// Indikering satt signal
        INDIKERING_FRAN,					// Indikering ej satt signal
        LARM_TILL,							// Larm detekterat ej kvitterat (ack= false)
        LARM_FRAN,							// Larm ej detekterat/åtgärdat (activ=false)
        KVITT,								// Larm kvitterat (ack= true)
        INKOD,								// Inloggning
        UTKOD,								// Urloggning
        INKODFAILED,						// Inloggning ej korrekt
        CURV_EDIT,                          // Kurvredigering
        DATE_EDIT,                          // Datumkalender redigerad
        TRIPP_EDIT,							// Trippredigering
        ALM_EDIT,							// Larmlistsändring
        MAN_USER,							// Objektstyrning via program
        AUTO_USER,							// viss specialstyrning krävs (Inkopplingsrutin)
        DUC_STATUS,							// DUC status (anslutningssätt?)
        DUC_LOAD_USER,						// DUC inladdning användare,
        /// <summary>
        /// Marks an unknown event and must stay the last member.
        /// </summary>
        UNDEFINED                           // Undefined (do not use)
    };
}
