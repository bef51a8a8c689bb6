namespace FindWiz.ViewModels
{
    // AboutPage's BindingContext: its Title.
    public class AboutViewModel
    {
        /// <summary>
        /// This is all the state the About page binds to.
        /// </summary>
        public string Title { get; set; } = "About";
    }
}
