// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.PdfViewer: the PDF viewer, its
// document sources and its toolbar. Written from the app's callers. Setting Source loads the
// document (through the PdfFormatProvider stand-in) and keeps it in Document; a source that cannot
// be loaded raises SourceException instead. Nothing is drawn and the toolbar only holds its items.
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.progress.com/xamarin/forms/2016/pdfviewer", "Telerik.XamarinForms.PdfViewer")]

namespace Telerik.XamarinForms.PdfViewer
{
    /// <summary>A document already imported.</summary>
    public class FixedDocumentSource
    {
        readonly RadFixedDocument document;

        public FixedDocumentSource(RadFixedDocument document) => this.document = document;

        internal virtual RadFixedDocument Load() => document;
    }

    /// <summary>A PDF given as bytes; it is imported when the viewer loads it.</summary>
    public class ByteArrayDocumentSource : FixedDocumentSource
    {
        readonly byte[] data;

        /// <param name="deferImport">Accepted as the app passes it; the import always happens when the viewer loads the source.</param>
        public ByteArrayDocumentSource(byte[] data, bool deferImport) : base(null) => this.data = data;

        internal override RadFixedDocument Load()
        {
            using (var stream = new MemoryStream(data ?? throw new ArgumentNullException(nameof(data))))
                return new PdfFormatProvider().Import(stream);
        }
    }

    public class RadPdfViewer : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(FixedDocumentSource), typeof(RadPdfViewer),
            propertyChanged: (b, o, n) => ((RadPdfViewer)b).Load((FixedDocumentSource)n));
        /// <summary>
        /// The template is stored but never used in this stub, so a failed load only raises
        /// SourceException; in Telerik's viewer, this template is what the viewer shows when its
        /// source cannot be loaded.
        /// </summary>
        public static readonly BindableProperty SourceExceptionTemplateProperty = BindableProperty.Create(nameof(SourceExceptionTemplate), typeof(DataTemplate), typeof(RadPdfViewer));
        public static readonly BindableProperty SelectionSettingsProperty = BindableProperty.Create(nameof(SelectionSettings), typeof(SelectionSettings), typeof(RadPdfViewer));

        public FixedDocumentSource Source { get => (FixedDocumentSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public DataTemplate SourceExceptionTemplate { get => (DataTemplate)GetValue(SourceExceptionTemplateProperty); set => SetValue(SourceExceptionTemplateProperty, value); }
        public SelectionSettings SelectionSettings { get => (SelectionSettings)GetValue(SelectionSettingsProperty); set => SetValue(SelectionSettingsProperty, value); }

        /// <summary>The document shown: the last source that loaded, none after one that failed.</summary>
        public RadFixedDocument Document { get; private set; }

        public event EventHandler<SourceExceptionEventArgs> SourceException;

        void Load(FixedDocumentSource source)
        {
            Document = null;
            if (source == null)
                return;
            try
            {
                Document = source.Load();
            }
            catch (Exception e)
            {
                SourceException?.Invoke(this, new SourceExceptionEventArgs(e));
            }
        }
    }

    public class SourceExceptionEventArgs : EventArgs
    {
        public SourceExceptionEventArgs(Exception exception) => Exception = exception;

        public Exception Exception { get; }
    }

    public class SelectionSettings : BindableObject
    {
        public static readonly BindableProperty SelectionFillProperty = BindableProperty.Create(nameof(SelectionFill), typeof(Color), typeof(SelectionSettings), Color.Default);
        public static readonly BindableProperty SelectionIndicatorColorProperty = BindableProperty.Create(nameof(SelectionIndicatorColor), typeof(Color), typeof(SelectionSettings), Color.Default);

        public Color SelectionFill { get => (Color)GetValue(SelectionFillProperty); set => SetValue(SelectionFillProperty, value); }
        public Color SelectionIndicatorColor { get => (Color)GetValue(SelectionIndicatorColorProperty); set => SetValue(SelectionIndicatorColorProperty, value); }
    }

    public class SelectionMenu : View
    {
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Color), typeof(SelectionMenu), Color.Default);

        public Color Fill { get => (Color)GetValue(FillProperty); set => SetValue(FillProperty, value); }
    }

    [ContentProperty(nameof(Items))]
    public class RadPdfViewerToolbar : View
    {
        public static readonly BindableProperty PdfViewerProperty = BindableProperty.Create(nameof(PdfViewer), typeof(RadPdfViewer), typeof(RadPdfViewerToolbar));

        public RadPdfViewer PdfViewer { get => (RadPdfViewer)GetValue(PdfViewerProperty); set => SetValue(PdfViewerProperty, value); }
        public IList<PdfViewerToolbarItemBase> Items { get; } = new List<PdfViewerToolbarItemBase>();
    }

    /// <summary>
    /// The toolbar items below have empty bodies in this stub, so none of them moves between pages
    /// or changes the layout; in Telerik's viewer, these items act on the viewer that their toolbar
    /// is attached to.
    /// </summary>
    public abstract class PdfViewerToolbarItemBase : Telerik.XamarinForms.Primitives.ToolbarItem { }

    public class NavigateToPreviousPageToolbarItem : PdfViewerToolbarItemBase { }

    public class NavigateToNextPageToolbarItem : PdfViewerToolbarItemBase { }

    public class NavigateToPageToolbarItem : PdfViewerToolbarItemBase { }

    public class ToggleLayoutModeToolbarItem : PdfViewerToolbarItemBase { }
}
