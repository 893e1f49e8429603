using System;

namespace ZnHostingManagement
{
    /// <summary>
    /// Runs command-line tools through cmd.exe in the configured binaries folder. Every caller
    /// value is passed through Clean and placed inside double quotes, and each result is read from
    /// the tool's text output.
    /// </summary>
    public class ZnPleskAPI
    {
        /// <summary>
        /// Creates a new hosting user
        /// </summary>
        /// <param name="UserName">Login name for the user</param>
        /// <param name="FirstName">First name of the user</param>
        /// <param name="LastName">Last name of the user</param>
        /// <param name="Password">Plain text password</param>
        /// <param name="CompanyName">If user is representing a company, enter the name of it</param>
        /// <param name="BizPhone">If company name is exists, set the phone number of it</param>
        /// <param name="BizFax">If company name is exists, set the fax of it</param>
        /// <param name="Email">Email of the user</param>
        /// <returns>True if hosting user creation is successfully done, false otherwise</returns>
        public bool CreateUser(string UserName,string FirstName,string LastName,string Password,string CompanyName,string BizPhone,string BizFax,string Email)
        {
            string strCmd = "client.exe -c \"{0}\" -name \"{1}\" -passwd \"{2}\" -company \"{3}\" -phone \"{4}\" -fax \"{5}\" -email \"{6}\"";
            // The full name is joined before cleaning, so a null or empty part leaves a stray
            // space. Example: "Ann" and null give "Ann ".
            strCmd = String.Format(strCmd, Clean(UserName), Clean(FirstName + " " + LastName), Clean(Password), Clean(CompanyName), Clean(BizPhone), Clean(BizFax), Clean(Email));
            // All bool methods share this pattern: they wait up to 1000 ms for cmd to exit, and
            // Res decides success from the captured output.
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Change password of a hosting user
        /// </summary>
        /// <param name="OldPassword">Users old password</param>
        /// <param name="Login">Login name of the user</param>
        /// <param name="NewPassword">New password value of the user</param>
        /// <returns>True if password change is successfully done, false otherwise</returns>
        public bool ChangePassword(string OldPassword, string Login, string NewPassword)
        {
            string strCmd = "client.exe -u \"{0}\" -passwd \"{1}\"";
            strCmd = String.Format(strCmd, Clean(Login), Clean(NewPassword));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }

        /// <summary>
        /// Deletes a hosting user
        /// </summary>
        /// <param name="Login">Login name of the hosting user</param>
        /// <returns>True if deletion is successfully done, false otherwise</returns>
        public bool DeleteUser(string Login)
        {
            string strCmd = "client.exe -r \"{0}\"";
            strCmd = String.Format(strCmd, Clean(Login));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Enable hosting user real time
        /// </summary>
        /// <param name="Login">Login name of the hosting user to become enabled</param>
        /// <returns>True if user enabling is successfully done, false otherwise</returns>
        public bool EnableUser(string Login)
        {
            string strCmd = "client.exe --on \"{0}\"";
            strCmd = String.Format(strCmd, Clean(Login));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Disable hosting user real time
        /// </summary>
        /// <param name="Login">Login name of the hosting user too disable</param>
        /// <returns>True if user disabling is successfully done, false otherwise</returns>
        public bool DisableUser(string Login)
        {
            string strCmd = "client.exe --off \"{0}\"";
            strCmd = String.Format(strCmd, Clean(Login));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Create a new domain
        /// </summary>
        /// <param name="DomainName">Name of the domain without http:// and www parts</param>
        /// <param name="IP">IP address of the domain, discard to use :0.0.0.0 to auto-find IP parameter</param>
        /// <param name="Login">Login name of the user creating domain</param>
        /// <param name="Passwd">Password of the user</param>
        /// <param name="HardQuota">A number represents Mb of distc quota to be used by this domain, set -1 to use unlimited hard quota</param>
        /// <returns>True if domain creation is successfully done, false otherwise</returns>
        public bool CreatePhysicalDomain(string DomainName, string IP, string Login, string Passwd,string HardQuota)
        {
            string strCmd = "domain.exe -c \"{0}\" -IP \"{1}\" -hosting true -hst_type phys -creation-date {2} -login \"{3}\" -passwd \"{4}\" -hard_quota \"{5}\"";
            // The creation date comes from the local clock rather than UTC, formatted as
            // yyyy-MM-dd. It is left unquoted and skips Clean because it holds only digits and
            // hyphens.
            strCmd = String.Format(strCmd, Clean(DomainName), Clean(IP), System.DateTime.Now.ToString("yyyy-MM-dd"), Clean(Login), Clean(Passwd), Clean(HardQuota));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Changes domain name from OldDomainName to new one NewDomainName
        /// </summary>
        /// <param name="OldDomainName">Old domain name</param>
        /// <param name="NewDomainName">New domain name</param>
        /// <returns>True if renaming is successfully done, false otherwise</returns>
        public bool RenameDomain(string OldDomainName, string NewDomainName)
        {
            string strCmd = "domain.exe -u \"{0}\" -new_name \"{1}\"";
            strCmd = String.Format(strCmd, Clean(OldDomainName), Clean(NewDomainName));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Change password of a domain
        /// </summary>
        /// <param name="DomainName">Name of the domain</param>
        /// <param name="NewDomainPassword">New password for the domain</param>
        /// <returns>True if domain password change is successfully done, false otherwise</returns>
        public bool ChangeDomainPassword(string DomainName, string NewDomainPassword)
        {
            string strCmd = "domain.exe -u \"{0}\" -passwd \"{1}\"";
            strCmd = String.Format(strCmd, Clean(DomainName), Clean(NewDomainPassword));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Change domain name and password at one action
        /// </summary>
        /// <param name="OldDomainName">Domain's old domain name</param>
        /// <param name="NewDomainName">Domain's new domain name</param>
        /// <param name="NewDomainPassword">New password for the domain</param>
        /// <returns>True if domain name and password change change is successfully done, false otherwise</returns>
        public bool ChangeDomainNameAndPassword(string OldDomainName, string NewDomainName, string NewDomainPassword)
        {
            // The rename and the password change go in a single tool call, so Res reports one
            // result for both.
            string strCmd = "domain.exe -u \"{0}\" -new_name \"{1}\" -passwd \"{2}\"";
            strCmd = String.Format(strCmd, Clean(OldDomainName), Clean(NewDomainName), Clean(NewDomainPassword));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Update all fields of a domain
        /// </summary>
        /// <param name="DomainName">Name of the domain</param>
        /// <param name="IP">IP of the domain,discard to use :0.0.0.0 to auto-find IP parameter</param>
        /// <param name="Login">Login name of the owner user</param>
        /// <param name="Passwd">Password of the owner user</param>
        /// <param name="HardQuota">A number represents Mb of distc quota to be used by this domain, set -1 to use unlimited hard quota</param>
        /// <returns>True if domain update is successfully done, false otherwise</returns>
        public bool UpdateDomain(string DomainName, string IP, string Login, string Passwd, string HardQuota)
        {
            // Every field is sent on each call, so an empty value is passed to the tool as an
            // empty quoted argument rather than being left out.
            string strCmd="domain.exe -u \"{0}\" -IP \"{1}\" -login \"{2}\" -passwd \"{3}\" -hard_quota \"{4}\"";
            strCmd=String.Format(strCmd, Clean(DomainName), Clean(IP), Clean(Login), Clean(Passwd), Clean(HardQuota));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Change a domain's owner
        /// </summary>
        /// <param name="DomainName">Name of the domain</param>
        /// <param name="Owner">Login name of the new owner user</param>
        /// <returns>True if domain's owner change is successfully done, false otherwise</returns>
        public bool ChangeDomainOwner(string DomainName, string Owner)
        {
            string strCmd = "domain.exe -u \"{0}\" -owner \"{1}\"";
            strCmd = String.Format(strCmd, Clean(DomainName), Clean(Owner));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Delete a domain
        /// </summary>
        /// <param name="DomainName">Name of the domain</param>
        /// <returns>True if domain deletion is successfully done, false otherwise</returns>
        public bool DeleteDomain(string DomainName)
        {
            string strCmd = "domain.exe -r \"{0}\"";
            strCmd = String.Format(strCmd, Clean(DomainName));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Get detailed information about a domain
        /// </summary>
        /// <param name="DomainName">Name of the domain</param>
        /// <returns>Command result of DOS command</returns>
        public string DomainInfo(string DomainName)
        {
            // The argument is concatenated here instead of formatted, but it goes through the same
            // Clean and quoting as the other commands.
            string strCmd = "domain.exe -i \"" + Clean(DomainName) + "\"";
            // The raw cmd output is returned unparsed. DomainExists depends on it containing the
            // tool's status text.
            return ExecuteDosCommand(strCmd, 1000);
        }
        /// <summary>
        /// Checks if a domain exists or not
        /// </summary>
        /// <param name="DomainName">Name of the domain</param>
        /// <returns>True if domain exists, false otherwise</returns>
        public bool DomainExists(string DomainName)
        {
            // This matches "SUCCESS" without the colon that Res requires, so any output containing
            // that word counts as existing.
            return DomainInfo(DomainName).IndexOf("SUCCESS") >= 0;
        }
        //Creates a new email under a domain
        /// <summary>
        /// Create a new email under a domain
        /// </summary>
        /// <param name="EmailName">Name part of the email</param>
        /// <param name="DomainName">Domain name to create email(The part comes after @ sign)</param>
        /// <param name="Passwd">Password of the email</param>
        /// <param name="Quota">Disc quote in Mb to be used by this email, set -1 to use unlimited disc quota</param>
        /// <returns>True if email creation is successfully done, false otherwise</returns>
        public bool CreateEmail(string EmailName, string DomainName, string Passwd, string Quota)
        {
            string strCmd="mail.exe -c \"{0}@{1}\" -passwd \"{2}\" -mbox_quota \"{3}\"";
            // The address is built from two separately cleaned parts joined by @ inside one pair
            // of quotes, so neither part can contain a quote.
            strCmd = String.Format(strCmd, Clean(EmailName), Clean(DomainName), Clean(Passwd), Clean(Quota));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }

        /// <summary>
        /// Rename an email
        /// </summary>
        /// <param name="OldEmailAddress">Users current email address</param>
        /// <param name="NewEmailName">The new name to email</param>
        /// <returns>True if email renaming is successfully done, false otherwise</returns>
        public bool RenameEmail(string OldEmailAddress,string NewEmailName)
        {
            string strCmd = "mail.exe --rename \"{0}\" -new \"{1}\"";
            strCmd = String.Format(strCmd, Clean(OldEmailAddress), Clean(NewEmailName));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Change an emails password
        /// </summary>
        /// <param name="Email">Email address of user to change password</param>
        /// <param name="NewEmailPassword">New password value of email</param>
        /// <returns>True if email password change is successfully done, false otherwise</returns>
        public bool ChangeEmailPassword(string Email, string NewEmailPassword)
        {
            string strCmd = "mail.exe -u \"{0}\" -passwd \"{1}\"";
            strCmd = String.Format(strCmd, Clean(Email), Clean(NewEmailPassword));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Delete an email
        /// </summary>
        /// <param name="EmailName">Name part of the email(Before comes @ sign)</param>
        /// <param name="DomainName">Domain name part of the email(comes after @ sign)</param>
        /// <returns>True if email deletion is successfully done, false otherwise</returns>
        public bool DeleteEmail(string EmailName, string DomainName)
        {
            string strCmd = "mail.exe -r \"{0}@{1}\"";
            // This composes the address the same way as CreateEmail, so both calls name the same
            // mailbox for the same inputs.
            strCmd = String.Format(strCmd, Clean(EmailName), Clean(DomainName));
            return Res(ExecuteDosCommand(strCmd, 1000));
        }
        /// <summary>
        /// Get detailed information about an email
        /// </summary>
        /// <param name="Email">Email of the user</param>
        /// <returns>Command result of DOS command</returns>
        public string EmailInfo(string Email)
        {
            string strCmd = "mail.exe -i \"" + Clean(Email) + "\"";
            // The raw cmd output is returned unparsed, and EmailExists searches it for the status
            // text.
            return ExecuteDosCommand(strCmd, 1000);
        }
        /// <summary>
        /// Check if an email exists or not
        /// </summary>
        /// <param name="Email">Email of the user</param>
        /// <returns>True if email exists, false if email does not exist</returns>
        public bool EmailExists(string Email)
        {
            // The match uses "SUCCESS" with no colon, the same rule as DomainExists, and is looser
            // than Res.
            return EmailInfo(Email).IndexOf("SUCCESS") >= 0;
        }
        //Parse result
        bool Res(string StrRes)
        {
            // This is the success rule for every bool method: the output must contain "SUCCESS:"
            // including the colon. Whether the tool fails or prints nothing, the method returns
            // false.
            if (StrRes.IndexOf("SUCCESS:") == -1)
                return false;
            else
                return true;
        }
        //Keeps a value inside its quotes on the command line; each percent sign is set outside the quotes,
        //so that the text between two of them starts and ends with a quote and names no shell variable
        static string Clean(string value)
        {
            if (value == null)
                return value;
            // Quotes, CR and LF are removed rather than escaped, so a value can neither close its
            // surrounding quote nor end the one line written to cmd. A null value is returned
            // unchanged, and String.Format renders it as an empty argument. Example: 50%off
            // becomes 50"%"off, so inside the template it reads "50"%"off".
            return value.Replace("\"", "").Replace("\r", "").Replace("\n", "").Replace("%", "\"%\"");
        }
        //A function used to run DOS commands
        /// <summary>
        /// A function used to run dos commands
        /// </summary>
        /// <param name="dosCommand">DOS command to execute</param>
        /// <param name="milliseconds">Time to wait before stop executing command</param>
        /// <returns>Result of DOS command as a string</returns>
        public static string ExecuteDosCommand(string dosCommand, int milliseconds)
        {
            string output = "";
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = "cmd.exe";
                // The bare tool names such as client.exe are found here, because cmd searches the
                // working directory first. The setting defaults to an empty string, in which case
                // Process uses the caller's current directory.
                process.StartInfo.WorkingDirectory = ZnSettings.Default.PleskBinariesPath;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // Standard error is read asynchronously with no handler attached, so its lines are
                // consumed and dropped and never reach the returned text.
                process.BeginErrorReadLine();
                process.StandardInput.WriteLine(dosCommand);
                // Writing exit after the command makes cmd finish once the command is done.
                // Without it cmd would keep waiting for more stdin, and WaitForExit would only
                // return when the wait runs out.
                process.StandardInput.WriteLine("exit");
                // A value of 0 waits with no limit. Every caller in this class passes 1000 ms.
                if (milliseconds == 0) process.WaitForExit(); else process.WaitForExit(milliseconds);
                output = process.StandardOutput.ReadToEnd();
                process.Close();

                return output;
            }
            catch (Exception e)
            {
                // Any exception during start or I/O turns into its message text, which callers
                // receive as if it were command output. Res then reports false unless that message
                // happens to contain "SUCCESS:".
                output = e.Message;
            }
            return output;
        }



    }

}
