/*
 * Declares the visit and the enter/exit callbacks for each of RtfParser's nine context types.
 * IRtfParserVisitor returns a Result for each context. RtfParserBaseVisitor implements every visit
 * by descending into the children, so a subclass overrides only the contexts it needs.
 * IRtfParserListener receives an enter call and an exit call for each context while a tree walk
 * passes it.
 */
using Antlr4.Runtime.Tree;

namespace Dravitia.TextConverter.Rtf
{
    // The visitor and listener that RtfParser's contexts call in Accept, EnterRule and ExitRule.
    public interface IRtfParserVisitor<Result> : IParseTreeVisitor<Result>
    {
        Result VisitFoundPlainText(RtfParser.FoundPlainTextContext context);
        Result VisitFoundRtf(RtfParser.FoundRtfContext context);
        Result VisitPlainTextDocument(RtfParser.PlainTextDocumentContext context);
        Result VisitFoundRtfText(RtfParser.FoundRtfTextContext context);
        Result VisitFoundRtfGroup(RtfParser.FoundRtfGroupContext context);
        Result VisitRtfGroup(RtfParser.RtfGroupContext context);
        Result VisitRtfText(RtfParser.RtfTextContext context);
        Result VisitRtfTextComponent(RtfParser.RtfTextComponentContext context);
        Result VisitCompileUnit(RtfParser.CompileUnitContext context);
    }

    /// <summary>
    /// VisitChildren, from AbstractParseTreeVisitor, visits the children in order and merges their
    /// results with AggregateResult, which by default keeps the last child's result. A context with
    /// no children gives DefaultResult, which is default(Result).
    /// </summary>
    public class RtfParserBaseVisitor<Result> : AbstractParseTreeVisitor<Result>, IRtfParserVisitor<Result>
    {
        /// <summary>
        /// Each method only descends. An override that acts on its context must call VisitChildren
        /// or the base method to keep walking below it; otherwise the walk stops at that node.
        /// </summary>
        public virtual Result VisitFoundPlainText(RtfParser.FoundPlainTextContext context) => VisitChildren(context);
        public virtual Result VisitFoundRtf(RtfParser.FoundRtfContext context) => VisitChildren(context);
        public virtual Result VisitPlainTextDocument(RtfParser.PlainTextDocumentContext context) => VisitChildren(context);
        public virtual Result VisitFoundRtfText(RtfParser.FoundRtfTextContext context) => VisitChildren(context);
        public virtual Result VisitFoundRtfGroup(RtfParser.FoundRtfGroupContext context) => VisitChildren(context);
        public virtual Result VisitRtfGroup(RtfParser.RtfGroupContext context) => VisitChildren(context);
        public virtual Result VisitRtfText(RtfParser.RtfTextContext context) => VisitChildren(context);
        public virtual Result VisitRtfTextComponent(RtfParser.RtfTextComponentContext context) => VisitChildren(context);
        public virtual Result VisitCompileUnit(RtfParser.CompileUnitContext context) => VisitChildren(context);
    }

    /// <summary>
    /// ParseTreeWalker calls EnterEveryRule and then the context's own Enter method before the
    /// children, and the context's Exit method and then ExitEveryRule after them. An implementer
    /// must supply all eighteen methods here plus the four inherited from IParseTreeListener.
    /// </summary>
    public interface IRtfParserListener : IParseTreeListener
    {
        void EnterFoundPlainText(RtfParser.FoundPlainTextContext context);
        void ExitFoundPlainText(RtfParser.FoundPlainTextContext context);
        void EnterFoundRtf(RtfParser.FoundRtfContext context);
        void ExitFoundRtf(RtfParser.FoundRtfContext context);
        void EnterPlainTextDocument(RtfParser.PlainTextDocumentContext context);
        void ExitPlainTextDocument(RtfParser.PlainTextDocumentContext context);
        void EnterFoundRtfText(RtfParser.FoundRtfTextContext context);
        void ExitFoundRtfText(RtfParser.FoundRtfTextContext context);
        void EnterFoundRtfGroup(RtfParser.FoundRtfGroupContext context);
        void ExitFoundRtfGroup(RtfParser.FoundRtfGroupContext context);
        void EnterRtfGroup(RtfParser.RtfGroupContext context);
        void ExitRtfGroup(RtfParser.RtfGroupContext context);
        void EnterRtfText(RtfParser.RtfTextContext context);
        void ExitRtfText(RtfParser.RtfTextContext context);
        void EnterRtfTextComponent(RtfParser.RtfTextComponentContext context);
        void ExitRtfTextComponent(RtfParser.RtfTextComponentContext context);
        void EnterCompileUnit(RtfParser.CompileUnitContext context);
        void ExitCompileUnit(RtfParser.CompileUnitContext context);
    }
}
