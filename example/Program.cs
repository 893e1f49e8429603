/*
 * Drives ZnPleskAPI through one full round trip from the command line. It creates a hosting user,
 * a physical domain given that login and an info mailbox in the domain, prints the domain and
 * mailbox details, then deletes the three again. Each call's result is printed beside its name,
 * and nothing branches on a result, so a false from one step does not stop the later ones.
 */
using System;
using ZnHostingManagement;

namespace Example
{
    /// <summary>
    /// A caller of the library: creates a hosting user, a domain for it and a mailbox in that domain,
    /// shows them, then deletes them again
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string login = args.Length > 0 ? args[0] : "alice";
            string domain = args.Length > 1 ? args[1] : "alice-shop.test";
            // The mailbox address is built from the domain, so EmailInfo gets the full address
            // while CreateEmail and DeleteEmail get the local part and the domain separately.
            string email = "info@" + domain;
            ZnPleskAPI api = new ZnPleskAPI();

            Console.WriteLine(String.Format("CreateUser({0}): {1}", login, api.CreateUser(login, "Alice", "Smith", "Secret-1", "Alice Shop", "555-0100", "555-0101", login + "@example.test")));
            Console.WriteLine(String.Format("CreatePhysicalDomain({0}): {1}", domain, api.CreatePhysicalDomain(domain, "0.0.0.0", login, "Secret-2", "-1")));
            Console.WriteLine(String.Format("CreateEmail({0}): {1}", email, api.CreateEmail("info", domain, "Secret-3", "-1")));
            Console.WriteLine(String.Format("DomainInfo({0}):\n{1}", domain, api.DomainInfo(domain)));
            Console.WriteLine(String.Format("EmailInfo({0}):\n{1}", email, api.EmailInfo(email)));
            // Deletion runs mailbox, then domain, then user, the reverse of the order they were
            // created in.
            Console.WriteLine(String.Format("DeleteEmail({0}): {1}", email, api.DeleteEmail("info", domain)));
            Console.WriteLine(String.Format("DeleteDomain({0}): {1}", domain, api.DeleteDomain(domain)));
            Console.WriteLine(String.Format("DeleteUser({0}): {1}", login, api.DeleteUser(login)));
        }
    }
}
