using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Pelvevan.Application
{
    /// <summary>
    /// The application's user management defaults: the mail server, the sender, the e-mail
    /// templates for confirmations and lost passwords and how long an external account lasts.
    /// A new solution can copy them. Kept in the PelvevanUserManagement element of the
    /// application file; every change raises PropertyChanged.
    /// </summary>
    public class PelvevanUserManagement : INotifyPropertyChanged
    {
        private string smtpServerAddress;
        private int smtpServerPort;
        private string smtpServerUsername;
        private bool enableSSL;
        private string mailFromAddress;
        private string confirmationEmailTemplate;
        private string lostPasswordEmailTemplate;
        private int externalUserAccountDefaultDurationDays;

        public event PropertyChangedEventHandler PropertyChanged;

        public string SmtpServerAddress { get => smtpServerAddress; set => Set(ref smtpServerAddress, value); }
        public int SmtpServerPort { get => smtpServerPort; set => Set(ref smtpServerPort, value); }
        public string SmtpServerUsername { get => smtpServerUsername; set => Set(ref smtpServerUsername, value); }
        public bool EnableSSL { get => enableSSL; set => Set(ref enableSSL, value); }
        public string MailFromAddress { get => mailFromAddress; set => Set(ref mailFromAddress, value); }
        public string ConfirmationEmailTemplate { get => confirmationEmailTemplate; set => Set(ref confirmationEmailTemplate, value); }
        public string LostPasswordEmailTemplate { get => lostPasswordEmailTemplate; set => Set(ref lostPasswordEmailTemplate, value); }
        public int ExternalUserAccountDefaultDurationDays { get => externalUserAccountDefaultDurationDays; set => Set(ref externalUserAccountDefaultDurationDays, value); }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
