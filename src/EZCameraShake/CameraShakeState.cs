namespace EZCameraShake
{
    /// <summary>
    /// The state of the shake
    /// </summary>
    public enum CameraShakeState
    {
        /// <summary>
        /// Shake is fading in
        /// </summary>
        FadingIn,
        /// <summary>
        /// Shake is fading out
        /// </summary>
        FadingOut,
        /// <summary>
        /// Shake is sustained
        /// </summary>
        Sustained,
        /// <summary>
        /// Shake is not active
        /// </summary>
        Inactive
    }
}
