/*
 * A rich text box that shows a placeholder paragraph while it is empty and unfocused, keeps the
 * entered text in a second paragraph, and publishes one line number per top-level document block
 * through the BindableLineCount attached property. OnApplyTemplate builds the two paragraphs; the
 * focus handlers remove the placeholder on entry and put it back on exit when only whitespace
 * remains. OnTextChanged recounts after user edits, while every edit the class makes itself runs
 * with isTextChangedFireByUI cleared. AddText and AddDistinctText append lines from code, and
 * GetAllText and ClearAllText read or reset everything from graphContent's start to the document
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

namespace Sydatra.WPFControl
{
    public class LineNumberTextBox : RichTextBox
    {
        /// <summary>
        /// The placeholder paragraph; it is taken out of and put back into Document.Blocks as focus
        /// and content change.
        /// </summary>
        Paragraph graphTitle;
        /// <summary>
        /// The block holding the entered text, reassigned from Document.Blocks whenever editing or
        /// pasting replaces the original paragraph.
        /// </summary>
        Block graphContent;

        /// <summary>
        /// Holds "" while there is no content, "1" for a single block, and otherwise one number per
        /// block, each followed by a newline.
        /// </summary>
        public static readonly DependencyProperty BindableLineCountProperty = DependencyProperty.RegisterAttached(
          "BindableLineCount",
          typeof(string),
          typeof(LineNumberTextBox),
          new UIPropertyMetadata(""));

        /// <summary>
        /// Read only in OnApplyTemplate, so changing it later does not change placeholder text that
        /// is already shown.
        /// </summary>
        public static readonly DependencyProperty WaterTextProperty = DependencyProperty.RegisterAttached(
          "WaterText",
          typeof(string),
          typeof(LineNumberTextBox),
          new UIPropertyMetadata("")); 

        public static string GetBindableLineCount(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableLineCountProperty);
        }

        public static void SetBindableLineCount(DependencyObject obj, string value)
        {
            obj.SetValue(BindableLineCountProperty, value);
        }


        /// <summary>
        /// Reads WaterTextProperty; a value set to null reads as null.
        /// </summary>
        public string Watermark
        {
            get { return (string)this.GetValue(WaterTextProperty); }
            set { this.SetValue(WaterTextProperty, value); }
        }

        /// <summary>
        /// Makes the control look up its default style under its own type key instead of
        /// RichTextBox's.
        /// </summary>
        static LineNumberTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LineNumberTextBox), new FrameworkPropertyMetadata(typeof(LineNumberTextBox)));
        }

        /// <summary>
        /// Cleared around every document edit made by this class so that OnTextChanged skips both
        /// the base handler and the recount while those edits run; AddText and AddDistinctText
        /// recount once afterwards themselves, unless the placeholder is still in the document.
        /// </summary>
        bool isTextChangedFireByUI = true;

        /// <summary> 
        /// When overridden in a derived class, is invoked whenever application 
        /// code or internal processes (such as a rebuilding layout pass) call<see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. 
        /// In simplest terms, this means the method is called just before a UI element displays in an application. 
        /// For more information, see Remarks. 
        /// </summary> 
        public override void OnApplyTemplate()
        {
            
            // Stops the inline and block additions below from triggering a recount.
            isTextChangedFireByUI = false;
            base.OnApplyTemplate();
            // The document's first block becomes the placeholder; the cast gives null if that
            // block is not a Paragraph.
            graphTitle = this.Document.Blocks.FirstBlock as Paragraph;
            string title = this.Watermark;
            if (!string.IsNullOrEmpty(title))
            {
                graphTitle.Inlines.Add(title);
            }
            else
            {
                // Fallback placeholder text used when Watermark is null or empty.
                graphTitle.Inlines.Add("??????????????????????????????????");
            }
            graphTitle.Margin = new Thickness(0);
            graphTitle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF999A95"));
            // Added after the placeholder, so the document starts as [graphTitle, graphContent].
            graphContent = new Paragraph() { Margin = new Thickness(0) };
            this.Document.Blocks.Add(graphContent);
            isTextChangedFireByUI = true;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Because the base handler runs only here, TextChanged subscribers hear about user
            // edits but not about AddText or AddDistinctText.
            if (isTextChangedFireByUI)
            {
                base.OnTextChanged(e);
                LineNumbers();
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            isTextChangedFireByUI = false;
            base.OnGotFocus(e);
            // The placeholder leaves on every focus gain so typing starts in graphContent; no
            // recount runs here, so BindableLineCount keeps its value until the next edit.
            this.Document.Blocks.Remove(graphTitle);
            isTextChangedFireByUI = true;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            isTextChangedFireByUI = false;
            base.OnLostFocus(e);
            if (this.Document.Blocks.Contains(graphContent))
            {
                // After OnGotFocus removed the placeholder, the first block is the content block.
                graphContent = this.Document.Blocks.FirstBlock;
                TextRange textRange = new TextRange(graphContent.ContentStart, this.Document.ContentEnd);
                // For example, content of only spaces and line breaks trims to length 0, so the
                // [placeholder, content] layout is rebuilt and the count is cleared.
                if (textRange.Text.Trim().Length == 0)
                {
                    this.Document.Blocks.Clear();
                    this.Document.Blocks.Add(graphTitle);
                    this.Document.Blocks.Add(graphContent);
                    this.SetValue(BindableLineCountProperty, "");
                }
            }

            isTextChangedFireByUI = true;
        }
        /// <summary>
        /// Counts top-level blocks, not wrapped or visual lines, so a bulleted list counts as one
        /// line; it also repairs the document when edits have removed the content block.
        /// </summary>
        private void LineNumbers()
        {
            isTextChangedFireByUI = false;
            // All blocks were deleted, so the content paragraph goes back in and the count is
            // cleared.
            if (this.Document.Blocks.Count == 0)
            {
                this.Document.Blocks.Add(graphContent);
                this.SetValue(BindableLineCountProperty, "");
            }
            else if (this.Document.Blocks.Count == 1)
            {
                // Only the placeholder remains, so content is restored behind it and there are no
                // lines to number.
                if (this.Document.Blocks.Contains(graphTitle))
                {
                    this.Document.Blocks.Add(graphContent);
                    this.SetValue(BindableLineCountProperty, "");
                }
                else if (this.Document.Blocks.Contains(graphContent))
                {
                    this.SetValue(BindableLineCountProperty, "1");
                }
                else
                {
                    // The only block was created by editing (a paragraph, or a list from toggling
                    // bullets), so it becomes graphContent and loses its default margin.
                    graphContent = this.Document.Blocks.FirstBlock;
                    graphContent.Margin = new Thickness(0);
                    this.SetValue(BindableLineCountProperty, "1");
                }
            }
            else
            {
                // Pasting several paragraphs over everything replaces the content paragraph, so
                // graphContent is refreshed from the document.
                if (!this.Document.Blocks.Contains(graphContent))
                    graphContent = this.Document.Blocks.FirstBlock;
                // For three blocks this builds "1", "2" and "3", each followed by
                // Environment.NewLine, trailing newline included.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < this.Document.Blocks.Count; i++)
                    sb.Append((i + 1) + Environment.NewLine);

                this.SetValue(BindableLineCountProperty, sb.ToString());
            }
            isTextChangedFireByUI = true;
        }

        public void AddDistinctText(string text)
        {
            isTextChangedFireByUI = false;
            // Whitespace-only text leaves the placeholder in place.
            if (!string.IsNullOrEmpty(text.Trim()) && this.Document.Blocks.Contains(graphTitle))
                this.Document.Blocks.Remove(graphTitle);
            // Moving the caret to the end keeps the view on the newly appended line.
            this.CaretPosition = this.Document.ContentEnd;
            this.ScrollToEnd();
            TextRange textRange = new TextRange(graphContent.ContentStart, this.Document.ContentEnd);
            // Compares whole lines exactly: with content "a" and "b" on separate lines, adding "b"
            // does nothing, but adding "b " appends a new line.
            if (textRange.Text.Split(new string[]{Environment.NewLine},StringSplitOptions.RemoveEmptyEntries).Contains(text) == false)
                if (String.IsNullOrEmpty(GetAllText()))
                    this.AppendText(text);
                else
                    this.AppendText(Environment.NewLine + text);
            // While the placeholder is still present, no recount runs and BindableLineCount is
            // left unchanged.
            if (!this.Document.Blocks.Contains(graphTitle))
                LineNumbers();
            isTextChangedFireByUI = true;
        }

        public void AddText(string text)
        {
            // Same steps as AddDistinctText, but the text is appended even if an identical line
            // already exists.
            isTextChangedFireByUI = false;
            if (!string.IsNullOrEmpty(text.Trim()) && this.Document.Blocks.Contains(graphTitle))
                this.Document.Blocks.Remove(graphTitle);
            this.CaretPosition = this.Document.ContentEnd;
            this.ScrollToEnd();

            if (String.IsNullOrEmpty(GetAllText()))
                this.AppendText(text);
            else
                this.AppendText(Environment.NewLine + text);
            if (!this.Document.Blocks.Contains(graphTitle))
                LineNumbers();
            isTextChangedFireByUI = true;
        }

        public string GetAllText()
        {
            // Stays empty before OnApplyTemplate has run (graphContent null) and while the content
            // block is out of the document.
            string result = string.Empty;
            if (this.graphContent != null && this.Document.Blocks.Contains(graphContent))
            {

                TextRange textRange = new TextRange(graphContent.ContentStart, this.Document.ContentEnd);
                // Trims only CR and LF characters from both ends, so "\r\nabc \r\n" becomes "abc "
                // and spaces are kept.
                result = textRange.Text.Trim(Environment.NewLine.ToCharArray());
            }
            return result;
        }

        public void ClearAllText()
        {
            isTextChangedFireByUI = false;
            // Does nothing while the content block is out of the document.
            if (this.Document.Blocks.Contains(graphContent))
            {
                TextRange textRange = new TextRange(graphContent.ContentStart, this.Document.ContentEnd);
                textRange.Text = string.Empty;
                // Leaves only the content block; the placeholder is not restored here, only in
                // OnLostFocus.
                this.Document.Blocks.Clear();
                this.Document.Blocks.Add(graphContent);
                this.SetValue(BindableLineCountProperty, "");
            }
            isTextChangedFireByUI = true;
        }

    }
}
