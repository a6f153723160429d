using System;
using System.Windows;
using Bravevia.Laser.CommonControls;

namespace Example
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The host's part: the controls look up every text through Localizer and log through Log.
            Localizer.SetLS((key, value) => value);
            Log.SetLog((flag, content, source) => Console.WriteLine(flag + ": " + content));
            base.OnStartup(e);
        }
    }
}
