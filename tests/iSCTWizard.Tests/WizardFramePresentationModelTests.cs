/*
 * Checks that setting OptionSelected on a new presentation model raises PropertyChanged with that
 * property's name.
 */
using System.ComponentModel;
using Xunit;

namespace iSCTWizard.Tests
{
    public class WizardFramePresentationModelTests
    {
        [Fact]
        public void SettingOptionSelectedNotifiesThatProperty()
        {
            WizardFramePresentationModel model = new WizardFramePresentationModel();
            // Holds the last name raised, so it stays null and fails the test if no event fires.
            string changed = null;
            model.PropertyChanged += (sender, e) => changed = e.PropertyName;
            model.OptionSelected = true;
            Assert.Equal("OptionSelected", changed);
        }
    }
}
