/*
 * Draws the build's full label in the bottom-left corner of the screen with the immediate-mode
 * GUI, in the editor as well as at runtime. A console command and a panel button registered in
 * Awake toggle the component's enabled state, and they are removed in OnDestroy. The label text is
 * re-read from BuildInfo each time the component is enabled.
 */
using UnityEngine;
using System;

using Lorrorio.Unity.BuildTools.Runtime;
using Lorrorio.Unity.Debugger;

namespace Lorrorio.Unity.BuildTools.Runtime
{
    [ExecuteInEditMode]
    public class UIVersion : MonoBehaviour
    {
        [SerializeField]
        private GUISkin skin;

        private GUIStyle _style;
        /// <summary>
        /// Placeholder shown until OnEnable copies in the real label.
        /// </summary>
        private string _buildInfoLabel = "0.0.0.0+unknown.xxxxxxx.DEV";

        private void Awake()
        {
            // Registered in Awake instead of OnEnable, so the command stays available while the
            // component is disabled and can turn it back on.
            CommandLine.RegisterCommand(
                "build.gui.version",
                new CommandLine.CommandDelegate(ToggleVisibility),
                "Toggle the UIVersion [on/off]");
            CommandPanel.RegisterButton("Build/GUI/Version/Toggle GUI", "build.gui.version");
        }

        private void OnDestroy()
        {
            CommandLine.UnregisterCommand("build.gui.version");
            CommandPanel.UnregisterButton("Build/GUI/Version/Toggle GUI");
        }

        private void OnEnable()
        {
            _style = new GUIStyle
            {
                alignment = TextAnchor.MiddleLeft,
                fontStyle = FontStyle.Bold
            };
            _style.normal.textColor = Color.white;
            _buildInfoLabel = BuildInfo.clientAppFullLabel;
        }

        private void OnGUI()
        {
            if (skin)
                GUI.skin = skin;

            // A 75x22 pixel box 5 pixels from the left edge, sitting on the bottom of the screen.
            GUI.Label(new Rect(5, Screen.height - 22, 75, 22), _buildInfoLabel, _style);
        }

        private string ToggleVisibility(string[] argv)
        {
            var parser = new ArgumentParser();
            parser.AddFlag("on");
            parser.AddFlag("off");
            if (!parser.ParseArgs(argv))
            {
                return parser.ParseError;
            }
            // "on" is checked before "off", so passing both enables; passing neither flips the
            // current state. Enabling also triggers OnEnable, which refreshes the label.
            if (parser.GetFlag("on"))
            {
                enabled = true;
                return "UIVersion GUI is now enabled";
            }

            if (parser.GetFlag("off"))
            {
                enabled = false;
                return "UIVersion GUI is now disabled";
            }

            enabled = !enabled;
            return string.Format("UIVersion GUI is now {0}", enabled ? "enabled" : "disabled");
        }
    }
}
