/*
 * Hand-written half of the partial Settings class, declaring a parameterless constructor and
 * handlers for setting-changing and settings-saving events, all with empty bodies.
 */
namespace DrawTools.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e) {
        }
    }
}
