// Stand-in for Microsoft.WindowsMobile.Forms.ChooseContactDialog: lists the contacts that
// Contact.Update() kept (contacts.txt beside the device log) for the user to pick one.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog
    {
        public string Title;
        public Contact SelectedContact;

        public DialogResult ShowDialog()
        {
            List<Contact> contacts = Contact.Saved();
            using (Form form = new Form())
            {
                ListBox list = new ListBox();
                Button ok = new Button();
                form.Text = Title;
                list.Dock = DockStyle.Fill;
                foreach (Contact contact in contacts)
                {
                    list.Items.Add(contact.FileAs + "  " + contact.MobileTelephoneNumber);
                }
                ok.Text = "OK";
                ok.Dock = DockStyle.Bottom;
                ok.DialogResult = DialogResult.OK;
                form.AcceptButton = ok;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                if (form.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
                {
                    return DialogResult.Cancel;
                }
                SelectedContact = contacts[list.SelectedIndex];
                return DialogResult.OK;
            }
        }
    }
}
