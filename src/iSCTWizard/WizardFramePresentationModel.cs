/*
 * Binding source set as the wizard window's DataContext, holding a single flag, OptionSelected,
 * and raising PropertyChanged whenever it is assigned so bound elements refresh.
 */
using System.ComponentModel;
using System.Windows.Threading;
using System.Net.NetworkInformation;

namespace iSCTWizard
{
    public class WizardFramePresentationModel : INotifyPropertyChanged
    {
        private bool m_OptionSelected = false;

        /// <summary>
        /// Tells whether the user has selected an option.
        /// </summary>
        public bool OptionSelected
        {
            get { return this.m_OptionSelected; }
            set
            {
                // The event is raised on every assignment, even when the value does not change.
                this.m_OptionSelected = value;
                this.OnPropertyChanged("OptionSelected");
            }
        }

        #region INotifyPropertyChanged members
        protected virtual void OnPropertyChanged(string property)
        {
            // With no subscribers the call does nothing more.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged members
    }
}
