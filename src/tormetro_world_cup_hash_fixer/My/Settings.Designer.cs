namespace tormetro_world_cup_hash_fixer.My {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
        
        private static bool addedHandler;
        
        private static object addedHandlerLockObject = new object();
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private static void AutoSaveSettings(object sender, global::System.EventArgs e) {
			if (global::tormetro_world_cup_hash_fixer.My.MyProject.Application.SaveMySettingsOnExit) {
				global::tormetro_world_cup_hash_fixer.My.MySettingsProperty.Settings.Save();
			}
        }
        
        public static MySettings Default {
            get {
				if ((addedHandler == false)) {
					lock (addedHandlerLockObject) {
						if ((addedHandler == false)) {
							global::tormetro_world_cup_hash_fixer.My.MyProject.Application.Shutdown += new global::Microsoft.VisualBasic.ApplicationServices.ShutdownEventHandler(AutoSaveSettings);
							addedHandler = true;
						}
					}
				}
                return defaultInstance;
            }
        }
        
        public static string FromBase64(string str) {
            byte[] b1 = System.Convert.FromBase64String(str);
            return System.Text.Encoding.ASCII.GetString(b1);
        }
    }
}

namespace tormetro_world_cup_hash_fixer.My {
    
    
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    internal sealed class MySettingsProperty {
        
        /// <summary>
        ///   Returns the application settings object for the application.
        /// </summary>
        [global::System.ComponentModel.Design.HelpKeyword("My.Settings")]
        internal static global::tormetro_world_cup_hash_fixer.My.MySettings Settings {
            get {
                return global::tormetro_world_cup_hash_fixer.My.MySettings.Default;
            }
        }
        
        public static string FromBase64(string str) {
            byte[] b1 = System.Convert.FromBase64String(str);
            return System.Text.Encoding.ASCII.GetString(b1);
        }
    }
}
