using System;

namespace BrataRex.Data.Enumerators
{
    /// <summary>
    /// This enumerator contains attributes or all defined propetires in this application.
    /// </summary>
    public enum ObjectProperties
    {
        Address = 1,	// Address
        NONC = 2,       // Normally open, Normally closed
        ObjectName = 3, // Object name
        StatusText = 4, // Status Text
        ObjectID = 5,   // Object ID  
		Name = 6,       // Name
        Id = 7,			// Id
		PlantID = 8,    // PlantID
		EventTime = 9,	// Event Time
        GroupName = 10, // Group name
        EventCode = 11, // EventCode
        ParentID = 12,  // Parent id
        LedNumber = 13  // LedNumber value
    };

    /// <summary>
    /// Objecttype. Used for exaple in the objectList
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Value 5 is left unassigned, so the numbers are not contiguous.
        /// </summary>
        Alarm = 1,
        AnalogIn = 2,
        Manoeuvre = 3,
        Indication = 4,
        Pulse = 6,
        AnalogOut = 7,
        Curve = 8,
        Condition = 9,
        Regulator = 10,
        TimeSchedule = 11,
        User = 12,
        String = 13
    };

    /// <summary>
    /// This enumerator is used to tell how the object should be initiated.
    /// </summary>
    public enum ObjectListType
    {
        Object = 1, 
        Condition = 2, 
        TimeSchedule = 3, 
		Group = 4, 
		Regulator = 5, 
		User = 6, 
		Alarm = 7, 
		Event = 8,
		ObjectListStatic = 9, 
		ProgramLog = 10,
        CCUStatic = 11,
        SysInfoList = 12
    };

    /// <summary>
    /// This enumerator is used to bring a generic semnatics to the text properties or variables.
    /// </summary>
    public enum TypeOfTextList
    {
        Condition,
        Regulator,
        TimeSchedule,
        User, 
        Other
    };

    /// <summary>
    /// This enumerator contains the hardware types that is used in the BrataRex application.
    /// </summary>
    public enum EnumHardwareType
    {
        MODULE_AI6 = 1, // 655C
        MODULE_AO4 = 2, // -
        MODULE_AO2 = 3, // 655F
        MODULE_DI8 = 4, // 655E
        MODULE_PI = 5, // -
        MODULE_DO7 = 6, // -
        MODULE_DO4 = 7, // 655D
        MODULE_DO8 = 8, // 655G
        MODULE_AO8 = 9, // 655A & H
        MODULE_AI8 = 10, // 655B & J
        MODULE_CAI = 11, // 655K
        MODULE_CAO = 12, // 655L
        MODULE_CDI = 13, // 655M
        MODULE_CDO = 14, // 655N
        MODULE_LSR = 15, // 644
        /// <summary>
        /// The default used by SysInfo when no hardware type is given or the token cannot be
        /// parsed.
        /// </summary>
        MODULE_UNDEF = 16
    };
}
