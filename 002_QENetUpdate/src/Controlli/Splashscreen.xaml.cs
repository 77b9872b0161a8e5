using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QENetUpdate.Controlli
{
    /// <summary>
    /// Interaction logic for Splashscreen.xaml
    /// </summary>
    public partial class Splashscreen : Window
    {
        public Splashscreen()
        {
            InitializeComponent();
            
        }

        private void txtLoading_Loaded(object sender, RoutedEventArgs e)
        {
            // initialize the TextEffects collection (this can also be done in XAML)
            txtLoading.TextEffects = new TextEffectCollection();

            // begin Storyboard definition
            Storyboard story = new Storyboard();
            // Loops the whole wave, restarting only after the last character's animation has
            // ended.
            story.RepeatBehavior = RepeatBehavior.Forever;
            story.AutoReverse = false;

            // for each character in the TextBlock, add a TextEffect and a ColorAnimation
            for (int charIndex = 0; charIndex < txtLoading.Text.Length; charIndex++)
            {
                // Effect and animation are added at the same index, which the property path
                // TextEffects[n] depends on.
                AddTextEffectForCharacter(charIndex);
                AddColorAnimation(story, charIndex);
            }

            // begin the Storyboard
            story.Begin(this);
        }

        private void AddTextEffectForCharacter(int charIndex)
        {
            // create a TextEffect that covers the current character
            SolidColorBrush brush = new SolidColorBrush(Colors.Black);
            TextEffect effect = new TextEffect();
            effect.PositionStart = charIndex;
            effect.PositionCount = 1;
            effect.Foreground = brush;

            // add the effect to the TextBlock's TextEffects collection
            txtLoading.TextEffects.Add(effect);
        }

        private void AddColorAnimation(Storyboard story, int charIndex)
        {
            // create a color animation for this character, to animate its Foreground.Color property
            ColorAnimation anim = new ColorAnimation(Colors.Black, (Color)ColorConverter.ConvertFromString("#007BFF"), new Duration(new TimeSpan(0, 0, 1)));
            // Resolved by name from the Window passed to story.Begin, which owns the name scope.
            Storyboard.SetTargetName(anim, "txtLoading");
            // Each character starts 1000 / 4.2 ≈ 238 ms after the one before it, so the third
            // character starts at about 476 ms.
            SetBeginTime(anim, charIndex);
            PropertyPath path1 = new PropertyPath(String.Format("TextEffects[{0}].Foreground.Color", charIndex));
            Storyboard.SetTargetProperty(anim, path1);

            // add the animation to the Storyboard
            story.Children.Add(anim);
        }

        private void SetBeginTime(Timeline anim, Int32 index)
        {
            // based on the duration of the ColorAnimation, set a nice staggered begin time for the ColorAnimation
            Double offset = (anim.Duration.TimeSpan.TotalMilliseconds / 4.2) * index;

            // This step fixes the overlap effect
            anim.BeginTime = TimeSpan.FromMilliseconds(offset);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Posiziona in basso a destra
            this.Left = SystemParameters.WorkArea.Width - this.Width;
            // Uses the work area size without its origin, which places the window correctly only
            // when the work area starts at 0,0.
            this.Top = SystemParameters.WorkArea.Height - this.Height;
        }
    }
}
