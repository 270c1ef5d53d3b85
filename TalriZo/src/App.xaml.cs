/*
 * Application class; the constructor only loads what App.xaml declares.
 */
using System.Windows;

namespace TalriZo
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
