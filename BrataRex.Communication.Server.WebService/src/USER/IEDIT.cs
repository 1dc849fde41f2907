/*
 * Declares the editing operations: error and status queries and creating a new time schedule from
 * a name, CCU and number.
 */
namespace BrataRex.Communication.Server.WebService.USER {
    using BrataRex.Common;
    using BrataRex.Common.Structures;
    using BrataRex.Data.Object;

    public interface IEDIT {
        ProgramLog LastError();
        string CheckStatus();
        string CreateNewTimeSchedule(string Name, long CCU, long Number);

    }

}
