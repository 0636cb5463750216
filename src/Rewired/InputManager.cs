/*
 * A Rewired input manager whose platform detection resets the editor and webplayer settings and
 * reports Windows as the platform, and which hands out a new ExternalTools object each time one is
 * requested.
 */
namespace Rewired {
    using Rewired.Platforms;
    using Rewired.Utils;
    using Rewired.Utils.Interfaces;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using UnityEngine;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class InputManager : InputManager_Base
    {
        public InputManager()
        {
        }

        protected override void CheckRecompile()
        {
        }

        /// <summary>
        /// True when the pattern matches either the device name or the device model as a
        /// case-insensitive regular expression.
        /// </summary>
        private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel)
        {
            return (Regex.IsMatch(deviceName, searchPattern, RegexOptions.IgnoreCase) || Regex.IsMatch(deviceModel, searchPattern, RegexOptions.IgnoreCase));
        }

        protected override void DetectPlatform()
        {
            this.editorPlatform = EditorPlatform.None;
            this.platform = Platform.Unknown;
            this.webplayerPlatform = WebplayerPlatform.None;
            this.isEditor = false;
            string deviceName = SystemInfo.deviceName ?? string.Empty;
            string deviceModel = SystemInfo.deviceModel ?? string.Empty;
            // The platform is set to Windows regardless of the device name and model read above.
            this.platform = Platform.Windows;
        }

        protected override IExternalTools GetExternalTools()
        {
            return new ExternalTools();
        }
    }
}
