/*
 * Builds the button's content once, in the constructor, as a vertical stack of three centred
 * TextBlocks, each bound to one of the dependency properties Text1, Text2 and Text3. Setting a
 * property in code, XAML or by binding therefore updates its line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CommonControlLibrary
{
    /// <summary>
    /// A sale button showing its three lines of text one below the other.
    /// </summary>
    public class ButtonSelling : Button
    {
        /// <summary>
        /// Registered without metadata, so each defaults to null and an unset line shows empty.
        /// </summary>
        public static readonly DependencyProperty Text1Property =
            DependencyProperty.Register(nameof(Text1), typeof(string), typeof(ButtonSelling));

        public static readonly DependencyProperty Text2Property =
            DependencyProperty.Register(nameof(Text2), typeof(string), typeof(ButtonSelling));

        public static readonly DependencyProperty Text3Property =
            DependencyProperty.Register(nameof(Text3), typeof(string), typeof(ButtonSelling));

        public ButtonSelling()
        {
            var panel = new StackPanel();
            // The array order fixes the display order: Text1 on top, Text3 at the bottom.
            foreach (var property in new[] { Text1Property, Text2Property, Text3Property })
            {
                var text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
                // Binding by the registered name with this button as Source keeps each line in
                // step regardless of the button's DataContext.
                text.SetBinding(TextBlock.TextProperty, new Binding(property.Name) { Source = this });
                panel.Children.Add(text);
            }
            // Any Content set later, for example in XAML, replaces this stack and hides the three
            // lines.
            Content = panel;
        }

        public string Text1
        {
            get => (string)GetValue(Text1Property);
            set => SetValue(Text1Property, value);
        }

        public string Text2
        {
            get => (string)GetValue(Text2Property);
            set => SetValue(Text2Property, value);
        }

        public string Text3
        {
            get => (string)GetValue(Text3Property);
            set => SetValue(Text3Property, value);
        }
    }
}
