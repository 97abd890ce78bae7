using System.Windows;

// Generic.xaml under Themes holds the default ImageButton style.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
