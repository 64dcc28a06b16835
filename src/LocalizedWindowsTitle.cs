/*
 * Keeps the native window title in step with the current SmartLocalization language, using the
 * same Start, OnEnable and OnDestroy subscription pattern as the localized text components. Each
 * language change finds the window by the title set last, writes the new title and remembers it
 * for the next lookup.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using SmartLocalization;

/// <summary>
/// Sets the native window title to localized text, using the Win32 user32 API where it exists.
/// </summary>
public class LocalizedWindowsTitle : MonoBehaviour
{
    private bool _isInitialized = false;
    /// <summary>
    /// Title the window is expected to have before the first change; FindWindow matches on it, so
    /// it must equal the window's starting title.
    /// </summary>
    private string _lastSetName = "Sundered";

    public string _localizedKey = "INSERT_KEY_HERE";

    void Start()
    {
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;

        OnChangeLanguage(languageManager);
        _isInitialized = true;
    }

    void OnEnable()
    {
        if (_isInitialized)
        {
            OnChangeLanguage(LanguageManager.Instance);
        }
    }

    void OnDestroy()
    {
        if (LanguageManager.HasInstance && _isInitialized)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    protected virtual void OnChangeLanguage(LanguageManager languageManager)
    {
        bool hasWindowApi = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        // FindWindow is only called on Windows; elsewhere the handle stays zero and no title is
        // written.
        System.IntPtr windowHandle = hasWindowApi ? FindWindow(null, _lastSetName) : System.IntPtr.Zero;

        // On the ODDISH console a fixed title string is used instead of the localized key.
        if (GameUtil.IsConsole(ConsoleType.ODDISH))
        {
            string title = "破碎遗迹";
            _lastSetName = title;
            if (hasWindowApi) SetWindowText(windowHandle, title);
        }
        else
        {
            string title = GameUtil.LocalizeText(_localizedKey);
            _lastSetName = title;
            if (hasWindowApi) SetWindowText(windowHandle, title);
        }
    }

    [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
    public static extern System.IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll", EntryPoint = "SetWindowTextW", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowText(System.IntPtr hwnd, string lpString);
}
