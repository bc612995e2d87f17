/*
 * Draws coloured dots in the glyph margin of code editors for three EnvDTE edit points held in
 * SourceSinkEP. Red marks the source, dark sea green the sink and blue-violet the function. The
 * tagger provider builds one XTagger per buffer, which puts a one-character tag at the start of
 * every classification span. The glyph factory then draws a dot only where the tagged line and its
 * file match one of those edit points. The static fields are shared state, and after changing them
 * RaiseTagsChanged lets every live tagger tell its view to fetch tags again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Windows.Shapes;

using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using EnvDTE;



    class XGlyphFactory : IGlyphFactory
    {
        /// <summary>
        /// Diameter of each dot, used for both height and width so the ellipse is a circle.
        /// </summary>
        const double m_glyphSize = 12.0;

        public System.Windows.UIElement GenerateGlyph(IWpfTextViewLine line, IGlyphTag tag)
        {
            // Tags of any other type get no glyph, so the margin stays empty for that line.
            if (tag == null || !(tag is XTag))
                return null;

            System.Windows.Media.Brush fill;
            string fileName = GetFileName(line);
            if (SourceSinkEP.sourceEP != null && line.Start.GetContainingLine().LineNumber == SourceSinkEP.sourceEP.Line-1 && fileName.ToLower() == SourceSinkEP.sourceEP.Parent.Parent.FullName.ToLower())
            {
                fill = Brushes.Red;
            }
            else if (SourceSinkEP.sinkEP != null && line.Start.GetContainingLine().LineNumber == SourceSinkEP.sinkEP.Line-1 && fileName.ToLower() == SourceSinkEP.sinkEP.Parent.Parent.FullName.ToLower())
            {
                fill = Brushes.DarkSeaGreen;
            }
            else if (SourceSinkEP.functionEP != null && line.Start.GetContainingLine().LineNumber == SourceSinkEP.functionEP.Line - 1 && fileName.ToLower() == SourceSinkEP.functionEP.Parent.Parent.FullName.ToLower())
            {
                fill = Brushes.BlueViolet;
            }
            else
            {
                // Tagged lines that match no edit point get no glyph.
                return null;
            }

            var ellipse = new Ellipse();
            ellipse.Fill = fill;
            ellipse.Height = m_glyphSize;
            ellipse.Width = m_glyphSize;
   

            return ellipse;

        }

        /// <summary>
        /// Gives the path of the document behind the line's buffer, or an empty string when the
        /// buffer has no ITextDocument property.
        /// </summary>
        public static string GetFileName(IWpfTextViewLine line)
        {
            ITextBuffer textBuffer = line.Snapshot.TextBuffer;
            ITextDocument document;
            if (textBuffer.Properties.TryGetProperty(typeof(ITextDocument), out document))
                return document.FilePath;

            return "";
        }
    }

    /// <summary>
    /// MEF exports this provider for code views, and it draws XTag glyphs after the text-marker
    /// glyphs.
    /// </summary>
    [Export(typeof(IGlyphFactoryProvider))]
    [Name("TodoGlyph")]
    [Order(After = "VsTextMarker")]
    [TagType(typeof(XTag))]
    [ContentType("code")]
    internal sealed class XGlyphFactoryProvider : IGlyphFactoryProvider
    {
        public IGlyphFactory GetGlyphFactory(IWpfTextView view, IWpfTextViewMargin margin)
        {
            return new XGlyphFactory();
        }
    }

    internal class XTag : IGlyphTag
    {
    }

    /// <summary>
    /// Every constructed tagger stays in the static s_taggers list until Dispose, so
    /// RaiseTagsChanged on any instance reaches all of them.
    /// </summary>
    public class XTagger : ITagger<XTag>, IDisposable
    {
        internal XTagger(IClassifier classifier, ITextBuffer buffer)
        {
            m_classifier = classifier;
            m_buffer = buffer;
            s_taggers.Add(this);
        }

        IEnumerable<ITagSpan<XTag>> ITagger<XTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
                foreach (SnapshotSpan curSpan in spans)
                {
                    foreach (ClassificationSpan classification in m_classifier.GetClassificationSpans(curSpan))
                    {
                        // The tag covers only the first character of each classification span,
                        // since the glyph factory needs only its line; a line with several
                        // classified tokens gets several tags.
                        yield return new TagSpan<XTag>(
                            new SnapshotSpan(classification.Span.Start, 1),
                            new XTag());
                        
                    }
                }
        }

        private IClassifier m_classifier;
        private ITextBuffer m_buffer;
        private static List<XTagger> s_taggers = new List<XTagger>();

        public event EventHandler<SnapshotSpanEventArgs> TagsChanged;

        public void RaiseTagsChanged(SnapshotSpan span)
        {
            // The tagger for the span's own buffer gets that span, and any other tagger gets its
            // whole current snapshot, because the span belongs to a different buffer.
            foreach (XTagger tagger in s_taggers)
                if (tagger.TagsChanged != null)
                    tagger.TagsChanged(tagger, new SnapshotSpanEventArgs(tagger.m_buffer == span.Snapshot.TextBuffer ? span : new SnapshotSpan(tagger.m_buffer.CurrentSnapshot, 0, tagger.m_buffer.CurrentSnapshot.Length)));
        }

        public void Dispose()
        {
            s_taggers.Remove(this);
        }
    }

    [Export(typeof(ITaggerProvider))]
    [ContentType("code")]
    [TagType(typeof(XTag))]
    internal class TodoTaggerProvider : ITaggerProvider
    {
        [Import]
        internal IClassifierAggregatorService AggregatorService = null;

        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
        {

            if (buffer == null)
                throw new ArgumentNullException("buffer");

            // Each new buffer replaces the static myXTagger, so it refers to the most recently
            // created tagger; the as cast gives null when T is not XTag.
            SourceSinkEP.myXTagger = new XTagger(AggregatorService.GetClassifier(buffer), buffer);
            return SourceSinkEP.myXTagger as ITagger<T>;
        }
    }

    public static class SourceSinkEP
    {
        public static XTagger myXTagger;
        public static EditPoint sourceEP = null;
        public static EditPoint sinkEP = null;
        public static EditPoint functionEP = null;

    }
