// Stands for the Resource class an Android build generates from Resources/ (no Android build runs here).
namespace FindWiz.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f0b0001;
            public const int Toolbar = 0x7f0b0002;
        }
    }
}
