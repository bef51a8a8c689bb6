// Named by usings (ItemsPage.xaml.cs, App.xaml.cs, Documentation_for_the_App.xaml.cs); nothing in them is used.
namespace FindWiz.Models { }
namespace FindWiz.Services { }
namespace FindWiz.ResultsViewer_or_Editor { }
