using System;
using System.Linq;

using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Xunit;

    // Through EditorHost, the stand-in that composes TodoTaggerProvider as the editor does.
    public class TaggerTests
    {
        [Fact]
        public void GetTagsMarksTheFirstCharacterOfEachClassifiedSpan()
        {
            ITextBuffer buffer = EditorHost.ReadBuffer("int x;\n  return x;");
            ITagger<IGlyphTag> tagger = EditorHost.ComposeTaggerProvider().CreateTagger<IGlyphTag>(buffer);

            Span[] tags = tagger.GetTags(new NormalizedSnapshotSpanCollection(EditorHost.Whole(buffer))).Select(t => t.Span.Span).ToArray();

            // The expectation comes from the same word classifier. For "int x;\n  return x;" the
            // words start at 0, 4, 9 and 16, so the expected tags are (0,1), (4,1), (9,1) and
            // (16,1), in that order.
            Span[] expected = new WordClassifierService().GetClassificationSpans(EditorHost.Whole(buffer)).Select(c => new Span(c.Span.Start, 1)).ToArray();
            Assert.NotEmpty(expected);
            Assert.Equal(expected, tags);
            // The provider is expected to leave the tagger it just created in
            // SourceSinkEP.myXTagger, which the event test below relies on.
            Assert.Same(SourceSinkEP.myXTagger, tagger);
        }

        [Fact]
        public void CreateTaggerRefusesNoBuffer()
        {
            // The exception must come straight from CreateTagger, before any tagger is built for a
            // missing buffer.
            Assert.Throws<ArgumentNullException>(() => EditorHost.ComposeTaggerProvider().CreateTagger<IGlyphTag>(null));
        }

        [Fact]
        public void RaiseTagsChangedReachesTheSubscriberWithTheSpan()
        {
            ITextBuffer buffer = EditorHost.ReadBuffer("a\nb");
            ITagger<IGlyphTag> tagger = EditorHost.ComposeTaggerProvider().CreateTagger<IGlyphTag>(buffer);
            var span = new SnapshotSpan(buffer.CurrentSnapshot, 2, 1);
            // This raise happens before any handler is attached, so raising with no subscribers
            // must not throw.
            SourceSinkEP.myXTagger.RaiseTagsChanged(span);

            SnapshotSpan? seen = null;
            tagger.TagsChanged += (sender, e) => seen = e.Span;
            SourceSinkEP.myXTagger.RaiseTagsChanged(span);
            Assert.Equal(span, seen);

            // A second file opened since: raising through the newest tagger still reaches the first file,
            // and the second over its whole text; a disposed tagger is no longer reached.
            ITextBuffer other = EditorHost.ReadBuffer("c");
            SnapshotSpan? otherSeen = null;
            // The second tagger's handler gets the whole of its own one-character buffer, not the
            // span passed in for the first file.
            EditorHost.ComposeTaggerProvider().CreateTagger<IGlyphTag>(other).TagsChanged += (sender, e) => otherSeen = e.Span;
            seen = null;
            SourceSinkEP.myXTagger.RaiseTagsChanged(span);
            Assert.Equal(span, seen);
            Assert.Equal(EditorHost.Whole(other), otherSeen);

            ((IDisposable)tagger).Dispose();
            seen = null;
            // After disposal the first tagger's handler must no longer fire, even though it is
            // still attached.
            SourceSinkEP.myXTagger.RaiseTagsChanged(span);
            Assert.Null(seen);
        }
    }
