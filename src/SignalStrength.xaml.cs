/*
 * Shows a four-level signal indicator in which each level has one plain element and one paired
 * element that appears only for a secured network. Two integer dependency properties, Strength and
 * SecurityOption, drive the display. Their change callbacks pass each new value back through the
 * CLR setters, which store it and call SetState to redraw. Both setters redraw from both current
 * values, so a change to either one rebuilds the whole indicator.
 */
namespace SpectraSnap
{
    using System;
    using Windows.UI.Xaml;

    public sealed partial class SignalStrength : Windows.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// Defaults to 0, which is State.None. Values set by bindings or styles skip the CLR
        /// setter, so OnStrengthChanged routes them through it to clamp the value and redraw.
        /// </summary>
        public static readonly DependencyProperty StrengthProperty =
DependencyProperty.Register("Strength", typeof(int),
typeof(SignalStrength), new PropertyMetadata(0, OnStrengthChanged));

        public static readonly DependencyProperty SecurityProperty =
DependencyProperty.Register("SecurityOption", typeof(int),
typeof(SignalStrength), new PropertyMetadata(0, OnSecurityChanged));

        /// <summary>
        /// Member order gives the integer levels 0 to 3 that Strength stores and that SetState
        /// switches on.
        /// </summary>
        public enum State
        {
            None,
            Low,
            Medium,
            High
        }

        public SignalStrength()
        {
            InitializeComponent();
        }

        public int Strength
        {
            get { return (int)GetValue(StrengthProperty); }
            set
            {
                // Only the upper end is clamped, so 5 becomes 3 (High). A negative value is stored
                // unchanged and matches no case in SetState.
                if (value > (int)State.High)
                    value = (int)State.High;

                // SetValue raises OnStrengthChanged only when the stored value changes, so the
                // round trip back into this setter stops after one extra pass. Setting 5 stores 3,
                // the callback sets 3 again, and that second SetValue changes nothing.
                SetValue(StrengthProperty, value);
                SetState((State)value, SecurityOption == 1);
            }
        }

        private static void OnStrengthChanged(DependencyObject sender,
DependencyPropertyChangedEventArgs e)
        {
            if (sender is SignalStrength control)
                control.Strength = (int)e.NewValue;
        }

        public int SecurityOption
        {
            get { return (int)GetValue(SecurityProperty); }
            set
            {
                SetValue(SecurityProperty, value);
                // 1 marks a secured network and shows the lock marker; any other value hides it.
                if (value == 1)
                    SetState((State)Strength, true);
                else
                    SetState((State)Strength, false);
            }
        }

        private static void OnSecurityChanged(DependencyObject sender,
DependencyPropertyChangedEventArgs e)
        {
            if (sender is SignalStrength control)
                control.SecurityOption = (int)e.NewValue;
        }

        /// <summary>
        /// Collapses all eight elements first, so at most one level and one secure marker stay
        /// visible after each call.
        /// </summary>
        public void SetState(State aState, bool aSecure)
        {
            None.Visibility = Visibility.Collapsed;
            Low.Visibility = Visibility.Collapsed;
            Medium.Visibility = Visibility.Collapsed;
            High.Visibility = Visibility.Collapsed;
            NonePublic.Visibility = Visibility.Collapsed;
            LowPublic.Visibility = Visibility.Collapsed;
            MediumPublic.Visibility = Visibility.Collapsed;
            HighPublic.Visibility = Visibility.Collapsed;

            // Holds the secure marker paired with the chosen level. It stays null if aState
            // matches no case.
            UIElement me = null;

            switch (aState)
            {
                case State.None:
                    {
                        None.Visibility = Visibility.Visible;
                        me = NonePublic;
                        break;
                    }

                case State.Low:
                    {
                        Low.Visibility = Visibility.Visible;
                        me = LowPublic;
                        break;
                    }

                case State.Medium:
                {
                    Medium.Visibility = Visibility.Visible;
                    me = MediumPublic;
                    break;
                }

                case State.High:
                {
                    High.Visibility = Visibility.Visible;
                    me = HighPublic;
                    break;
                }
            }

            // When me is null, the exception from this assignment is caught and ignored, and every
            // element stays collapsed.
            try
            {
                me.Visibility = aSecure ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }
    }
}
