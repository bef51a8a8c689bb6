// Stand-in for Xamarin.Forms.Xaml (not served here): placeholder.
using System;
namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType) => view;
    }
}
