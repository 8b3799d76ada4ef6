/*
 * Exposes an attached RTBDocument property whose change callback copies a new FlowDocument into a
 * RichTextBox's Document, so the document can be supplied from a binding or style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RenmeNo.Itinerary.Plugin.Common
{
    public static class RichTextboxBehaviors
    {
        /// <summary>
        /// The property is typed as object with a default of null. Every change runs
        /// RTBDocumentPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty RTBDocumentProperty =
        DependencyProperty.RegisterAttached("RTBDocument",
        typeof(object), typeof(RichTextboxBehaviors),
        new UIPropertyMetadata(null, RTBDocumentPropertyChanged));

        public static object GetRTBDocument(DependencyObject obj)
        {
            return obj.GetValue(RTBDocumentProperty);
        }

        public static void SetRTBDocument(DependencyObject obj, object value)
        {
            obj.SetValue(RTBDocumentProperty, value);
        }

        public static void RTBDocumentPropertyChanged
        (DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a RichTextBox ignore the value.
            RichTextBox richTextBox = o as RichTextBox;
            if (richTextBox == null)
            {
                return;
            }
            FlowDocument fd = e.NewValue as FlowDocument;
            // A null or non-FlowDocument value replaces the old content with an empty
            // FlowDocument.
            richTextBox.Document = fd ?? new FlowDocument();
        }
    }

}
