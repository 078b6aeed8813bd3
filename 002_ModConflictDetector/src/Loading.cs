/*
 * Splash window whose AnimationStart runs the "AnimationLoad" storyboard on itself; when that
 * storyboard completes, the main window is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector
{
    /// <summary>
    /// Interaction logic for loading.xaml
    /// </summary>
    public partial class Loading : Window
    {
        public Loading()
        {
            this.InitializeComponent();
        }

        private void storyboard_Completed(object sender, EventArgs e)
        {
            App.AppMainWindow.Show();
        }

        public void AnimationStart()
        {
            (FindResource("AnimationLoad") as System.Windows.Media.Animation.Storyboard).Begin(this);
        }
    }
}
