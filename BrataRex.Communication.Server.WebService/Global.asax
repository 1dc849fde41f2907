<%@ Application Inherits="BrataRex.Communication.Server.WebService.Global" Language="C#" %>
