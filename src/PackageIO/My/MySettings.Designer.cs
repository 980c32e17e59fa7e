namespace PackageIO.My
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.ComponentModel;
    using global::System.Configuration;
    using global::System.Diagnostics;
    using global::System.Runtime.CompilerServices;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.CompilerServices;

    [GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0"), EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    internal sealed class MySettings : ApplicationSettingsBase
    {
        private static MySettings defaultInstance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MySettings()
        {
            defaultInstance = (MySettings)SettingsBase.Synchronized(new MySettings());
        }

        [DebuggerNonUserCode(), MethodImpl(MethodImplOptions.NoInlining)]
        public MySettings() : base()
        {
        }

        public static MySettings Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return defaultInstance;
            }
        }
    }

    [HideModuleName(), StandardModule(), DebuggerNonUserCode()]
    internal sealed class MySettingsProperty
    {
        [global::System.ComponentModel.Design.HelpKeyword("My.Settings")]
        internal static MySettings Settings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return MySettings.Default;
            }
        }
    }
}
