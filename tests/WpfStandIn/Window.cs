// Test-only stand-in for WPF's PresentationFramework, which Linux lacks. The dialogs implement
// RalneNex's IDialog.ShowDialog(Window); to load those types the runtime resolves Window, and the
// tests load this assembly in its place. Nothing here runs: the tests open no window.
namespace System.Windows;

public class Window
{
}
