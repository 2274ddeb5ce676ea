/*
 * Sign-in dialog: a Login click checks both fields, then posts the trimmed email and the password
 * as query parameters to the vendor login endpoint. On success it saves the reply body to
 * Form1.UserResponsePath, sets chklogin_ on an open Form1 and ends with OK. A failed reply or an
 * exception shows the reason and ends with Abort.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RestSharp;

namespace galvaRio
{
    public partial class Login : Form
    {
        public Login()
        {
            InitializeComponent();
        }

        private async void buttonLogin_Click(object sender, EventArgs e)
        {
            // The email needs one non-blank character, but the password is only checked for
            // emptiness, so a password of spaces is sent.
            if (string.IsNullOrWhiteSpace(textBoxEmail.Text) || string.IsNullOrEmpty(textBoxPassword.Text))
            {
                MessageBox.Show("Please enter your email and password.");
                return;
            }

            var client = new RestClient(Form1.VendorRestBaseUrl);
            var request = new RestRequest("/api/Project/Login", Method.POST);
            request.AddQueryParameter("email", textBoxEmail.Text.Trim());
            request.AddQueryParameter("password", textBoxPassword.Text);

            try
            {
                // Stays disabled during the await so a second click cannot send a second request,
                // and finally enables it again on every path.
                buttonLogin.Enabled = false;
                var response = await client.ExecuteTaskAsync(request);

                if (response.IsSuccessful)
                {
                    // Saved user rows; Form1.checklogin() reads them at the next start.
                    string userDetails = Path.GetFullPath(Form1.UserResponsePath);
                    Directory.CreateDirectory(Path.GetDirectoryName(userDetails));
                    File.WriteAllText(userDetails, response.Content);
                    if (Application.OpenForms["Form1"] is Form1 form1)
                    {
                        form1.chklogin_ = true;
                    }
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    // The reply body is shown when there is one; otherwise RestSharp's
                    // ErrorMessage is shown, as for a connection that failed.
                    MessageBox.Show("Login failed.\n" + (string.IsNullOrEmpty(response.Content) ? response.ErrorMessage : response.Content));
                    DialogResult = DialogResult.Abort;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Login failed.\n" + ex.Message);
                DialogResult = DialogResult.Abort;
            }
            finally
            {
                buttonLogin.Enabled = true;
            }
        }
    }
}
