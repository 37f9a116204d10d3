/*
 * Dialog that edits the player name and email stored in ConfigHelper.Config. The constructor
 * localizes the labels and fills both boxes from the config. OK writes the values back only if the
 * email is empty or parses as a MailAddress. Cancel closes with DialogResult.Cancel and leaves the
 * config unchanged.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Mail;
using Pragmatichess.Configuration;

#endregion

namespace Pragmatichess.Forms
{
	internal class UserInfoForm : Form
	{
		private IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private Label labelName;
		private TextBox textBoxName;
		private ErrorProvider errorProviderEmail;
		private TextBox textBoxEmail;
		private Label labelEmail;

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.errorProviderEmail = new System.Windows.Forms.ErrorProvider(this.components);
			this.labelEmail = new System.Windows.Forms.Label();
			this.textBoxEmail = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderEmail)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(83, 135);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(183, 135);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(26, 27);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(35, 13);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(83, 27);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(175, 20);
			this.textBoxName.TabIndex = 2;
			// 
			// errorProviderEmail
			// 
			this.errorProviderEmail.ContainerControl = this;
			// 
			// labelEmail
			// 
			this.labelEmail.AutoSize = true;
			this.labelEmail.Location = new System.Drawing.Point(26, 75);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new System.Drawing.Size(32, 13);
			this.labelEmail.TabIndex = 3;
			this.labelEmail.Text = "Email";
			// 
			// textBoxEmail
			// 
			this.textBoxEmail.Location = new System.Drawing.Point(83, 75);
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new System.Drawing.Size(175, 20);
			this.textBoxEmail.TabIndex = 4;
			// 
			// UserInfoForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 182);
			this.Controls.Add(this.textBoxEmail);
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserInfoForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "User Info";
			((System.ComponentModel.ISupportInitialize)(this.errorProviderEmail)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public UserInfoForm()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it needs the controls to exist and it
			// overwrites their designer texts.
			LocalizeForm();
			textBoxName.Text = Configuration.ConfigHelper.Config.PlayerName;
			textBoxEmail.Text = Configuration.ConfigHelper.Config.PlayerEmail;
		}

		private void LocalizeForm()
		{
			this.Text = LocalizationManager.GetString(StringName.UserInfo);
			labelName.Text = LocalizationManager.GetString(StringName.Name);
			labelEmail.Text = LocalizationManager.GetString(StringName.Email);
			buttonOK.Text = LocalizationManager.GetString(StringName.OK);
			buttonCancel.Text = LocalizationManager.GetString(StringName.Cancel);
		}

		/// <summary>
		/// An empty email counts as valid. Otherwise the MailAddress constructor is used only as a
		/// parser. A FormatException or ArgumentException puts an error mark on the email box and
		/// makes the method return false.
		/// </summary>
		private bool IsValid()
		{
			bool result = true;
			try
			{
				if (!String.IsNullOrEmpty(textBoxEmail.Text))
				{
					new MailAddress(textBoxEmail.Text, textBoxName.Text);
				}
			}
			catch (FormatException)
			{
				result = false;
				errorProviderEmail.SetError(textBoxEmail, "Mail is not correct.");
			}
			catch (ArgumentException)
			{
				result = false;
				errorProviderEmail.SetError(textBoxEmail, "Mail is not correct.");
			}
			return result;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (IsValid())
			{
				// DialogResult is set before Close so the code that called ShowDialog sees OK. On
				// invalid input the dialog stays open and the config is not touched.
				this.DialogResult = DialogResult.OK;
				Configuration.ConfigHelper.Config.PlayerName = textBoxName.Text;
				Configuration.ConfigHelper.Config.PlayerEmail = textBoxEmail.Text;
				this.Close();
			}
		}
	}
}
