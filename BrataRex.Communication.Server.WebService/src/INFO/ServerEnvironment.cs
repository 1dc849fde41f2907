/*
 * Builds a small XML-like text snapshot of the host: machine name, account name, OS version,
 * working directory and system directory. Each value sits inside a tag named after the Environment
 * property it reads, and all of them are wrapped in one ServerInfo element.
 */
using System;

namespace BrataRex.Communication.Server.WebService.INFO
{
    public class ServerEnvironment {       

        public static string GetServerInfo() {
            string info = "<ServerInfo>";
            info += "<System.Environment.MachineName>" + System.Environment.MachineName + "</System.Environment.MachineName>";
            info += System.Environment.NewLine;
            info += "<System.Environment.UserName>" + System.Environment.UserName + "</System.Environment.UserName>";
            info += System.Environment.NewLine;
            info += "<System.Environment.OSVersion>" + System.Environment.OSVersion + "</System.Environment.OSVersion>";
            info += System.Environment.NewLine;
            info += "<System.Environment.CurrentDirectory>" + System.Environment.CurrentDirectory + "</System.Environment.CurrentDirectory>";
            info += System.Environment.NewLine;
            // No line break follows this last entry, so the closing ServerInfo tag ends the same
            // line.
            info += "<System.Environment.SystemDirectory>" + System.Environment.SystemDirectory + "</System.Environment.SystemDirectory>";
            info += "</ServerInfo>";
            return info;
        }
    }
}
