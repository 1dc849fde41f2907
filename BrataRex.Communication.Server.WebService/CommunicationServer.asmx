<%@ WebService Language="C#" Class="BrataRex.Communication.Server.WebService.CommunicationServer" %>
