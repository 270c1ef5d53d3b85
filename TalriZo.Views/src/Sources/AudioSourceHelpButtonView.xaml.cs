/*
 * Code-behind of the audio source help button; loads only its XAML markup.
 */
namespace TalriZo.Views.Sources
{
    public partial class AudioSourceHelpButtonView
    {
        public AudioSourceHelpButtonView()
        {
            InitializeComponent();
        }
    }
}
