using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor
{
    /// <summary>
    /// Whether the editor viewports (the visible ones and the background one that draws diagram
    /// images) render with hardware acceleration. The application hands in providers that read its
    /// settings, so a change in the settings applies to viewports created later.
    /// </summary>
    public static class EditorHardwareAccelerationHelper
    {
        public static HardwareAccelerationSetting TopViewport { get; } = new HardwareAccelerationSetting();

        public static HardwareAccelerationSetting BackgroundViewport { get; } = new HardwareAccelerationSetting();
    }

    /// <summary>
    /// One viewport kind's acceleration switch; on (the settings' default) until a provider says otherwise.
    /// </summary>
    public sealed class HardwareAccelerationSetting
    {
        public Func<bool> IsHardwareAccelerationEnabledProvider { get; set; }

        public bool IsHardwareAccelerationEnabled => IsHardwareAccelerationEnabledProvider?.Invoke() ?? true;
    }
}
