// Stand-in for Visual Studio's editor, the host that loads this extension: it reads a file into a
// text buffer, classifies it one span per word as a language service would, composes
// TodoTaggerProvider through MEF and prints each tag as the glyph margin would get it.
// The glyph factory needs WPF and is not run.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Moq;
using Match = System.Text.RegularExpressions.Match;

    [Export(typeof(IClassifierAggregatorService))]
    public class WordClassifierService : IClassifierAggregatorService, IClassifier
    {
        static readonly IClassificationType word = Mock.Of<IClassificationType>(t => t.Classification == "word");

        public IClassifier GetClassifier(ITextBuffer textBuffer)
        {
            return this;
        }

        /// <summary>
        /// Adding and removing handlers do nothing here, so ClassificationChanged is never raised
        /// and a tagger subscribed to it never hears of changes.
        /// </summary>
        public event EventHandler<ClassificationChangedEventArgs> ClassificationChanged { add { } remove { } }

        public IList<ClassificationSpan> GetClassificationSpans(SnapshotSpan span)
        {
            return Regex.Matches(span.GetText(), @"\w+").Cast<Match>()
                .Select(m => new ClassificationSpan(new SnapshotSpan(span.Start + m.Index, m.Length), word))
                .ToList();
        }
    }

    public static class EditorHost
    {
        public static ITextBuffer ReadBuffer(string text)
        {
            var snapshot = new Mock<ITextSnapshot>();
            snapshot.Setup(s => s.Length).Returns(text.Length);
            // Only Length, GetText, GetLineNumberFromPosition and TextBuffer are set up; any other
            // snapshot member returns Moq's default value rather than real buffer content.
            snapshot.Setup(s => s.GetText(It.IsAny<Span>())).Returns((Span s) => text.Substring(s.Start, s.Length));
            snapshot.Setup(s => s.GetLineNumberFromPosition(It.IsAny<int>()))
                .Returns((int position) => text.Take(position).Count(c => c == '\n'));
            ITextBuffer buffer = Mock.Of<ITextBuffer>(b => b.CurrentSnapshot == snapshot.Object);
            snapshot.Setup(s => s.TextBuffer).Returns(buffer);
            return buffer;
        }

        public static SnapshotSpan Whole(ITextBuffer buffer)
        {
            return new SnapshotSpan(buffer.CurrentSnapshot, 0, buffer.CurrentSnapshot.Length);
        }

        public static ITaggerProvider ComposeTaggerProvider()
        {
            var catalog = new TypeCatalog(typeof(TodoTaggerProvider), typeof(WordClassifierService));
            return new CompositionContainer(catalog).GetExportedValue<ITaggerProvider>();
        }

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono EditorHost.exe FILE");
                return 2;
            }

            ITextBuffer buffer = ReadBuffer(File.ReadAllText(args[0]));
            ITagger<IGlyphTag> tagger = ComposeTaggerProvider().CreateTagger<IGlyphTag>(buffer);
            ITextSnapshot snapshot = buffer.CurrentSnapshot;
            foreach (ITagSpan<IGlyphTag> tag in tagger.GetTags(new NormalizedSnapshotSpanCollection(Whole(buffer))))
                Console.WriteLine("{0} {1}", snapshot.GetLineNumberFromPosition(tag.Span.Start) + 1, tag.Span.GetText());
            return 0;
        }
    }
