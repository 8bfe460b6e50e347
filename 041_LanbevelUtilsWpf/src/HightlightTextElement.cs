/*
 * A WPF control that shows Text in a wrapping TextBlock and gives each case-insensitive occurrence
 * of a search string a fixed highlight background. Setting any of the three dependency properties
 * calls InvalidateVisual, so OnRender rebuilds the TextBlock's inlines. The search string is
 * HightlightText, unless FilterPattern matches Text with more than three groups, in which case
 * group 2's value is used. The constructor builds the template in code, and OnRender looks up its
 * TextBlock by the PART_TEXT name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace Lanbevel.Utils.Wpf
{
    public class HightlightTextElement:Control
    {
        /// <summary>
        /// A null assignment is coerced into a new empty Regex, so FilterPattern.Match in OnRender
        /// always has an object to call.
        /// </summary>
        public static readonly DependencyProperty FilterPatternProperty = DependencyProperty.Register("FilterPattern", typeof(Regex), typeof(HightlightTextElement),
            new UIPropertyMetadata(new Regex(string.Empty), ((DependencyObject s, DependencyPropertyChangedEventArgs e) => { InvalidateTarget(s as HightlightTextElement); }), FilterPatternCoerceValue));

        public static readonly DependencyProperty HightlightTexttProperty= DependencyProperty.Register("HightlightText", typeof(string), typeof(HightlightTextElement),
            new UIPropertyMetadata(string.Empty, ((DependencyObject s, DependencyPropertyChangedEventArgs e) => { InvalidateTarget(s as HightlightTextElement); })));

        public static readonly DependencyProperty TextProperty= DependencyProperty.Register("Text", typeof(string), typeof(HightlightTextElement),
            new UIPropertyMetadata(string.Empty, ((DependencyObject s, DependencyPropertyChangedEventArgs e)=> { InvalidateTarget(s as HightlightTextElement); })));

        public const string PARTTEXT = "PART_TEXT";

        /// <summary>
        /// One static brush is shared by every instance for highlighted runs; all other runs use
        /// the control's own Background.
        /// </summary>
        private static readonly Brush HightlightBrush  = new SolidColorBrush(Color.FromRgb(153,204,255));

        static HightlightTextElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HightlightTextElement), new FrameworkPropertyMetadata(typeof(HightlightTextElement)));
        }

        public HightlightTextElement()
        {
           // The template's single element is a TextBlock with this name, which OnRender finds
           // through FindName.
           var templateText = new FrameworkElementFactory(typeof(TextBlock)) { Name = HightlightTextElement.PARTTEXT };
           templateText.SetValue(TextBlock.TextWrappingProperty,TextWrapping.Wrap);
           Template = new ControlTemplate(typeof(HightlightTextElement)) { VisualTree = templateText };

        }

        public Regex FilterPattern
        {
            get
            {
                return GetValue(FilterPatternProperty) as Regex;  
            }
            set
            {
                SetValue(FilterPatternProperty,value);
            }
        }

        public string HightlightText
        {
            get
            {
                return this.GetValue(HightlightTexttProperty) as string;
            }
            set
            {
                 SetValue(HightlightTexttProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return this.GetValue(TextProperty) as string;
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
               var txtPart = Template.FindName(PARTTEXT, this) as TextBlock;
                // When Text is null or empty, or the part is not found, the existing inlines are
                // kept and only the base render runs.
                if (string.IsNullOrEmpty(this.Text)|| null == txtPart)
                  {
                    base.OnRender(drawingContext);
                    return;
                   }
            
            // Inlines are rebuilt from scratch on each render, so runs from an earlier Text never
            // pile up.
            txtPart.Inlines.Clear();
            var hightlightTextTemp = this.HightlightText;
            // The lowered copy is used only for searching, while text keeps the original casing
            // for display; both strings are cut by the same amounts.
            var textTemp = this.Text.ToLowerInvariant();
            var text = this.Text;
            var matchResult = FilterPattern.Match(text);
            // Group 0 is the whole match, so a count above three needs at least three capturing
            // groups; for example, "(a)(b)(c)" on "abc" makes "b" the search string.
            if (matchResult.Success && matchResult.Groups.Count > 3)
            {
                hightlightTextTemp = matchResult.Groups[2].Value;
            }
            Run currentRun=null;
            if(null!= hightlightTextTemp)
            {
                hightlightTextTemp = hightlightTextTemp.ToLowerInvariant();
                // For Text "Hello hello" and search "LL", the first pass adds "He" plain and "ll"
                // highlighted, leaving "o hello". The second adds "o he" and "ll", leaving "o".
                while (!string.IsNullOrEmpty(hightlightTextTemp) && !string.IsNullOrEmpty(textTemp) && textTemp.IndexOf(hightlightTextTemp, StringComparison.Ordinal) >= 0)
                {
                    var startIndex = textTemp.IndexOf(hightlightTextTemp, StringComparison.Ordinal);
                    var orginalText = text.Substring(0, startIndex);
                    if (null != (currentRun = CreateRun(orginalText, this.Background)))
                            txtPart.Inlines.Add(currentRun);

                    orginalText = text.Substring(startIndex, hightlightTextTemp.Length);
                    if (null != (currentRun = CreateRun(orginalText, HightlightTextElement.HightlightBrush )))
                        txtPart.Inlines.Add(currentRun);
      
                    textTemp = textTemp.Substring(startIndex + hightlightTextTemp.Length);
                    text = text.Substring(startIndex + hightlightTextTemp.Length);
                }
            }
            // This adds the tail after the last match, or the whole text when nothing matched.
            if (null != (currentRun = CreateRun(text, this.Background)))
                txtPart.Inlines.Add(currentRun);

            base.OnRender(drawingContext);
        }

        private static Run CreateRun(string highLightString,Brush background)
        {
            // Empty pieces become null, so the callers skip adding empty runs.
            return string.IsNullOrEmpty(highLightString)? null:new Run(highLightString) {Background= background};
        }
  
        private static object FilterPatternCoerceValue(DependencyObject s, object e)
        {
           return e ?? new Regex(String.Empty);
        }

        private static void InvalidateTarget(HightlightTextElement target)
        {
            // The cast in the property callbacks gives null for any other DependencyObject, which
            // is ignored here.
            if (null != target)
                target.InvalidateVisual();
        }
    }
}
