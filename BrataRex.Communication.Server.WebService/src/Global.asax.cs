/*
 * Application and session hooks that, when a Sessions folder exists under the installation root,
 * append timestamped lines to one log file per day. Lines are written for application start and
 * end, session start and end, and application errors. A count of open sessions is kept in
 * application state under the key UsersOnline and written into each session line. When the
 * Sessions folder is absent, every hook does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using BrataRex.Common.Structures;
using System.IO;

namespace BrataRex.Communication.Server.WebService
{
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// Path template with a {0} slot that PrintMessage fills with the current date; it stays
        /// empty when logging is off.
        /// </summary>
        private String LoggFile = "";
        private Boolean SaveLogg = false;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// ASP.NET may construct several HttpApplication instances, and each one checks the
        /// Sessions folder for itself when it is built.
        /// </summary>
        public Global()
        {
            InitializeComponent();
            String szMelneniaRoot = WSSettings.GetMelneniaRoot();
            if (Directory.Exists(szMelneniaRoot + @"\Melnenia.DOK\ActiveClients\Sessions"))
            {
                SaveLogg = true;
                LoggFile = szMelneniaRoot + @"\Melnenia.DOK\ActiveClients\Sessions\Sessions{0}.txt";
            }
        }

        /// <summary>
        /// Replaces {0} with the current date as yyyyMMdd, so a new file starts each day, then
        /// appends the text. Any write error is swallowed.
        /// </summary>
        private void PrintMessage(String Msg)
        {
            try
            {
                String LF = LoggFile;
                LF = LF.Replace("{0}", DateTime.Now.ToString("yyyyMMdd"));
                File.AppendAllText(LF, Msg);
            }
            catch(Exception)
            {
            }
        }

        protected void Application_Start(Object sender, EventArgs e)
        {
            if (SaveLogg)
            {
                Application.Lock();
                Application["UsersOnline"] = 0;
                PrintMessage(DateTime.Now.ToString() + " Application Start\r\n");
                Application.UnLock();
            }
        }

        protected void Session_Start(Object sender, EventArgs e)
        {
            if (SaveLogg)
            {
                try
                {
                    // The lock spans the read, the increment and the write-back, so concurrent
                    // session starts and ends do not lose updates to the shared count.
                    Application.Lock();
                    // A missing count is treated as 0 before incrementing.
                    if (Application["UsersOnline"] == null)
                    {
                        Application["UsersOnline"] = 0;
                    }
                    Application["UsersOnline"] = (int)Application["UsersOnline"] + 1;
                    PrintMessage(DateTime.Now.ToString() + " Session Start. User:" + Application["UsersOnline"].ToString() + "\r\n");
                    Application.UnLock();
                }
                catch
                {
                }
            }
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_Error(Object sender, EventArgs e)
        {
            if (SaveLogg)
            {
                // Server.GetLastError() returns the exception that raised this event, which is
                // written through its string form.
                PrintMessage(DateTime.Now.ToString() + " Application Error: " + sender.ToString() + " : " + Server.GetLastError() + "\r\n");
            }
        }

        protected void Session_End(Object sender, EventArgs e)
        {
            if (SaveLogg)
            {
                try
                {
                    Application.Lock();
                    if (Application["UsersOnline"] == null)
                    {
                        Application["UsersOnline"] = 0;
                    }
                    // Mirrors Session_Start with a decrement under the same lock.
                    Application["UsersOnline"] = (int)Application["UsersOnline"] - 1;
                    PrintMessage(DateTime.Now.ToString() + " Session End. User:" + Application["UsersOnline"].ToString() + "\r\n");
                    Application.UnLock();
                }
                catch
                {
                }
            }
        }

        protected void Application_End(Object sender, EventArgs e)
        {
            if (SaveLogg)
            {
                PrintMessage(DateTime.Now.ToString() + " Application End\r\n");
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
