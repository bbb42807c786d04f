// Stand-in for HandyControl's HandyControl.Themes.ApplicationTheme (HandyControl is not served by the
// package registry).
namespace HandyControl.Themes
{
    public enum ApplicationTheme
    {
        Light,
        Dark
    }
}
