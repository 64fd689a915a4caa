// Stand-in for Microsoft.WindowsMobile.PocketOutlook (the phone's Outlook Mobile):
// the members obdato calls. Contact.Update() records "contact" and every field set
// in the device log and keeps the contact in contacts.txt beside it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        public ReadOnlyCollection<EmailAccount> EmailAccounts
        {
            // Always one fixed account named Outlook E-mail in this stub, whereas the library
            // lists the e-mail accounts set up on the device.
            get { return new ReadOnlyCollection<EmailAccount>(new EmailAccount[] { new EmailAccount("Outlook E-mail") }); }
        }

        public ContactFolder Contacts
        {
            get { return new ContactFolder(); }
        }

        /// <summary>
        /// Does nothing here, unlike the library, where disposing the session releases its
        /// connection to the Outlook store.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Account
    {
        private string name;

        internal Account(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }

    public class EmailAccount : Account
    {
        internal EmailAccount(string name) : base(name)
        {
        }
    }

    public class ContactFolder
    {
        public ContactCollection Items
        {
            get { return new ContactCollection(); }
        }
    }

    public class ContactCollection
    {
        public Contact AddNew()
        {
            return new Contact();
        }
    }

    public class Contact
    {
        private List<string> names = new List<string>();
        private Dictionary<string, string> values = new Dictionary<string, string>();

        private string Get([CallerMemberName] string name = null)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : "";
        }

        private void Set(string value, [CallerMemberName] string name = null)
        {
            if (!values.ContainsKey(name))
            {
                names.Add(name);
            }
            values[name] = value;
        }

        public string FirstName { get { return Get(); } set { Set(value); } }
        public string FileAs { get { return Get(); } set { Set(value); } }
        public string Department { get { return Get(); } set { Set(value); } }
        public string JobTitle { get { return Get(); } set { Set(value); } }
        public string HomeTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string MobileTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string CompanyName { get { return Get(); } set { Set(value); } }
        public string HomeAddressStreet { get { return Get(); } set { Set(value); } }
        public string HomeFaxNumber { get { return Get(); } set { Set(value); } }
        public string Email1Address { get { return Get(); } set { Set(value); } }
        public string WebPage { get { return Get(); } set { Set(value); } }
        public string HomeAddressPostalCode { get { return Get(); } set { Set(value); } }

        /// <summary>
        /// Each call appends one more contacts.txt line, so updating one contact twice keeps two
        /// copies here; the library saves the changes to the one stored item.
        /// </summary>
        public void Update()
        {
            string[] fields = names.ConvertAll(name => name + "=" + values[name]).ToArray();
            DeviceLog.Write("contact", fields);
            File.AppendAllText(DeviceLog.ContactsFileName, DeviceLog.Line(fields));
        }

        // the contacts Update() kept, for ChooseContactDialog
        internal static List<Contact> Saved()
        {
            List<Contact> contacts = new List<Contact>();
            if (File.Exists(DeviceLog.ContactsFileName))
            {
                foreach (string line in File.ReadAllLines(DeviceLog.ContactsFileName))
                {
                    Contact contact = new Contact();
                    foreach (string field in line.Split('\t'))
                    {
                        int i = field.IndexOf('=');
                        if (i > 0)
                        {
                            contact.Set(Regex.Unescape(field.Substring(i + 1)), field.Substring(0, i));
                        }
                    }
                    contacts.Add(contact);
                }
            }
            return contacts;
        }
    }
}
