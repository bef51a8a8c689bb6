using System;
using System.Collections.Generic;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace Dravitia.TextConverter.Rtf {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class RtfParser : Parser {
	private static readonly string[] _LiteralNames = {
		null, null, null, null, null, null, null, null, null, null, null, null, 
		null, null, null, null, "'{'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "RTFSTART", "IgnoreGroupStart", "GroupStart", "GroupEnd", "Tabstop", 
		"Linebreak", "DecimalEscaped", "ControlWord", "Whitespace", "Escaped", 
		"UnicodeEscaped", "NonPrintable", "Text", "ASCII_NON_PRINTABLE_Plain", 
		"Plaintext", "IgnoreGroupNewStart", "IgnoreGroupEnd", "IgnoreChar"
	};
	public static readonly IVocabulary DefaultVocabulary = new  Vocabulary(_LiteralNames, _SymbolicNames);

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}
	public override string GrammarFileName { get { return "RtfParser.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public RtfParser(ITokenStream input)
		: base(input)
	{
		Interpreter = new ParserATNSimulator(this, _ATN);
	}
	public class TextDocumentContext : ParserRuleContext {
		public TextDocumentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
        public override int RuleIndex { get { return RULE_textDocument; } }
		public TextDocumentContext() { }
		public virtual void CopyFrom(TextDocumentContext context) {
			base.CopyFrom(context);
		}
	}
	public class FoundRtfContext : TextDocumentContext {
		public RtfComponentContext _rtfComponent;
		public IList<RtfComponentContext> _rtfComponents = new List<RtfComponentContext>();
		public ITerminalNode RTFSTART() { return GetToken(RtfParser.RTFSTART, 0); }
		public CompileUnitContext compileUnit() {
			return GetRuleContext<CompileUnitContext>(0);
		}
		public ITerminalNode GroupEnd() { return GetToken(RtfParser.GroupEnd, 0); }
		public RtfComponentContext[] rtfComponent() {
			return GetRuleContexts<RtfComponentContext>();
		}
		public RtfComponentContext rtfComponent(int i) {
			return GetRuleContext<RtfComponentContext>(i);
		}
		public FoundRtfContext(TextDocumentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterFoundRtf(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitFoundRtf(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFoundRtf(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FoundPlainTextContext : TextDocumentContext {
		public PlainTextDocumentContext plaintext;
		public CompileUnitContext compileUnit() {
			return GetRuleContext<CompileUnitContext>(0);
		}
		public PlainTextDocumentContext plainTextDocument() {
			return GetRuleContext<PlainTextDocumentContext>(0);
		}
		public FoundPlainTextContext(TextDocumentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterFoundPlainText(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitFoundPlainText(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFoundPlainText(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public TextDocumentContext textDocument() {
		TextDocumentContext _localctx = new TextDocumentContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_textDocument);
		int _la;
		try {
			State = 27;
			ErrorHandler.Sync(this);
			switch (InputStream.La(1)) {
			case Plaintext:
				_localctx = new FoundPlainTextContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 14;
				((FoundPlainTextContext)_localctx).plaintext = plainTextDocument();
				State = 15;
				compileUnit();
				}
				break;
			case RTFSTART:
				_localctx = new FoundRtfContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 17;
				Match(RTFSTART);
				State = 21;
				ErrorHandler.Sync(this);
				_la = InputStream.La(1);
				while ( ((((_la - 3)) & ~0x3f) == 0 && ((1L << (_la - 3)) & ((1L << (GroupStart - 3)) | (1L << (Tabstop - 3)) | (1L << (Linebreak - 3)) | (1L << (DecimalEscaped - 3)) | (1L << (ControlWord - 3)) | (1L << (Escaped - 3)) | (1L << (UnicodeEscaped - 3)) | (1L << (Text - 3)))) != 0) ) {
					{
					State = 18;
					((FoundRtfContext)_localctx)._rtfComponent = rtfComponent();
					((FoundRtfContext)_localctx)._rtfComponents.Add(((FoundRtfContext)_localctx)._rtfComponent);
					}
					State = 23;
					ErrorHandler.Sync(this);
					_la = InputStream.La(1);
				}
				State = 24;
				compileUnit();
				State = 25;
				Match(GroupEnd);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
	public class PlainTextDocumentContext : ParserRuleContext {
		public ITerminalNode[] Plaintext() { return GetTokens(RtfParser.Plaintext); }
		public ITerminalNode Plaintext(int i) {
			return GetToken(RtfParser.Plaintext, i);
		}
		public PlainTextDocumentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_plainTextDocument; } }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterPlainTextDocument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitPlainTextDocument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPlainTextDocument(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public PlainTextDocumentContext plainTextDocument() {
		PlainTextDocumentContext _localctx = new PlainTextDocumentContext(_ctx, State);
		EnterRule(_localctx, 2, RULE_plainTextDocument);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 30;
			ErrorHandler.Sync(this);
			_la = InputStream.La(1);
			do {
				{
				State = 29;
				Match(Plaintext);
				}
				State = 32;
				ErrorHandler.Sync(this);
				_la = InputStream.La(1);
			} while ( _la==Plaintext );
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
	public class RtfComponentContext : ParserRuleContext {
		public RtfComponentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
        public override int RuleIndex { get { return RULE_rtfComponent; } }
		public RtfComponentContext() { }
		public virtual void CopyFrom(RtfComponentContext context) {
			base.CopyFrom(context);
		}
	}
	public class FoundRtfTextContext : RtfComponentContext {
		public RtfTextContext textComponent;
		public RtfTextContext rtfText() {
			return GetRuleContext<RtfTextContext>(0);
		}
		public FoundRtfTextContext(RtfComponentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterFoundRtfText(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitFoundRtfText(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFoundRtfText(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FoundRtfGroupContext : RtfComponentContext {
		public RtfGroupContext group;
		public RtfGroupContext rtfGroup() {
			return GetRuleContext<RtfGroupContext>(0);
		}
		public FoundRtfGroupContext(RtfComponentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterFoundRtfGroup(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitFoundRtfGroup(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFoundRtfGroup(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public RtfComponentContext rtfComponent() {
		RtfComponentContext _localctx = new RtfComponentContext(_ctx, State);
		EnterRule(_localctx, 4, RULE_rtfComponent);
		try {
			State = 36;
			ErrorHandler.Sync(this);
			switch (InputStream.La(1)) {
			case Tabstop:
			case Linebreak:
			case DecimalEscaped:
			case ControlWord:
			case Escaped:
			case UnicodeEscaped:
			case Text:
				_localctx = new FoundRtfTextContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 34;
				((FoundRtfTextContext)_localctx).textComponent = rtfText();
				}
				break;
			case GroupStart:
				_localctx = new FoundRtfGroupContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 35;
				((FoundRtfGroupContext)_localctx).group = rtfGroup();
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
	public class RtfGroupContext : ParserRuleContext {
		public IToken groupName;
		public RtfComponentContext _rtfComponent;
		public IList<RtfComponentContext> _rtfComponents = new List<RtfComponentContext>();
		public ITerminalNode GroupStart() { return GetToken(RtfParser.GroupStart, 0); }
		public ITerminalNode GroupEnd() { return GetToken(RtfParser.GroupEnd, 0); }
		public ITerminalNode ControlWord() { return GetToken(RtfParser.ControlWord, 0); }
		public RtfComponentContext[] rtfComponent() {
			return GetRuleContexts<RtfComponentContext>();
		}
		public RtfComponentContext rtfComponent(int i) {
			return GetRuleContext<RtfComponentContext>(i);
		}
		public RtfGroupContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_rtfGroup; } }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterRtfGroup(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitRtfGroup(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRtfGroup(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public RtfGroupContext rtfGroup() {
		RtfGroupContext _localctx = new RtfGroupContext(_ctx, State);
		EnterRule(_localctx, 6, RULE_rtfGroup);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 38;
			Match(GroupStart);
			State = 39;
			_localctx.groupName = Match(ControlWord);
			State = 43;
			ErrorHandler.Sync(this);
			_la = InputStream.La(1);
			while (((((_la - 3)) & ~0x3f) == 0 && ((1L << (_la - 3)) & ((1L << (GroupStart - 3)) | (1L << (Tabstop - 3)) | (1L << (Linebreak - 3)) | (1L << (DecimalEscaped - 3)) | (1L << (ControlWord - 3)) | (1L << (Escaped - 3)) | (1L << (UnicodeEscaped - 3)) | (1L << (Text - 3)))) != 0)) {
				{
				{
				State = 40;
				_localctx._rtfComponent = rtfComponent();
				_localctx._rtfComponents.Add(_localctx._rtfComponent);
				}
				}
				State = 45;
				ErrorHandler.Sync(this);
				_la = InputStream.La(1);
			}
			State = 46;
			Match(GroupEnd);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
	public class RtfTextContext : ParserRuleContext {
		public RtfTextComponentContext _rtfTextComponent;
		public IList<RtfTextComponentContext> _textComponents = new List<RtfTextComponentContext>();
		public RtfTextComponentContext[] rtfTextComponent() {
			return GetRuleContexts<RtfTextComponentContext>();
		}
		public RtfTextComponentContext rtfTextComponent(int i) {
			return GetRuleContext<RtfTextComponentContext>(i);
		}
		public RtfTextContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_rtfText; } }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterRtfText(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitRtfText(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRtfText(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public RtfTextContext rtfText() {
		RtfTextContext _localctx = new RtfTextContext(_ctx, State);
		EnterRule(_localctx, 8, RULE_rtfText);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 49;
			ErrorHandler.Sync(this);
			_la = 1;
			do {
				switch (_la) {
				case 1:
					{
					{
					State = 48;
					_localctx._rtfTextComponent = rtfTextComponent();
					_localctx._textComponents.Add(_localctx._rtfTextComponent);
					}
					}
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 51;
				ErrorHandler.Sync(this);
				_la = Interpreter.AdaptivePredict(_input,5,_ctx);
			} while ( _la!=2 && _la!=0 );
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
	public class RtfTextComponentContext : ParserRuleContext {
		public IToken text;
		public IToken linebreak;
		public IToken tabstopp;
		public IToken escaped;
		public IToken unicodeEscaped;
		public IToken decimalEscaped;
		public ITerminalNode Text() { return GetToken(RtfParser.Text, 0); }
		public ITerminalNode Linebreak() { return GetToken(RtfParser.Linebreak, 0); }
		public ITerminalNode Tabstop() { return GetToken(RtfParser.Tabstop, 0); }
		public ITerminalNode Escaped() { return GetToken(RtfParser.Escaped, 0); }
		public ITerminalNode UnicodeEscaped() { return GetToken(RtfParser.UnicodeEscaped, 0); }
		public ITerminalNode DecimalEscaped() { return GetToken(RtfParser.DecimalEscaped, 0); }
		public ITerminalNode ControlWord() { return GetToken(RtfParser.ControlWord, 0); }
		public RtfTextComponentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_rtfTextComponent; } }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterRtfTextComponent(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitRtfTextComponent(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRtfTextComponent(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public RtfTextComponentContext rtfTextComponent() {
		RtfTextComponentContext _localctx = new RtfTextComponentContext(_ctx, State);
		EnterRule(_localctx, 10, RULE_rtfTextComponent);
		try {
			State = 60;
			ErrorHandler.Sync(this);
			switch (InputStream.La(1)) {
			case Text:
				EnterOuterAlt(_localctx, 1);
				{
				State = 53;
				_localctx.text = Match(Text);
				}
				break;
			case Linebreak:
				EnterOuterAlt(_localctx, 2);
				{
				State = 54;
				_localctx.linebreak = Match(Linebreak);
				}
				break;
			case Tabstop:
				EnterOuterAlt(_localctx, 3);
				{
				State = 55;
				_localctx.tabstopp = Match(Tabstop);
				}
				break;
			case Escaped:
				EnterOuterAlt(_localctx, 4);
				{
				State = 56;
				_localctx.escaped = Match(Escaped);
				}
				break;
			case UnicodeEscaped:
				EnterOuterAlt(_localctx, 5);
				{
				State = 57;
				_localctx.unicodeEscaped = Match(UnicodeEscaped);
				}
				break;
			case DecimalEscaped:
				EnterOuterAlt(_localctx, 6);
				{
				State = 58;
				_localctx.decimalEscaped = Match(DecimalEscaped);
				}
				break;
			case ControlWord:
				EnterOuterAlt(_localctx, 7);
				{
				State = 59;
				Match(ControlWord);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
	public class CompileUnitContext : ParserRuleContext {
		public ITerminalNode Eof() { return GetToken(RtfParser.Eof, 0); }
		public CompileUnitContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_compileUnit; } }
		public override void EnterRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.EnterCompileUnit(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IRtfParserListener typedListener = listener as IRtfParserListener;
			if (typedListener != null) typedListener.ExitCompileUnit(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IRtfParserVisitor<TResult> typedVisitor = visitor as IRtfParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCompileUnit(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public CompileUnitContext compileUnit() {
		CompileUnitContext _localctx = new CompileUnitContext(_ctx, State);
		EnterRule(_localctx, 12, RULE_compileUnit);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 62;
			Match(Eof);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public static readonly string[] ruleNames = {
		"textDocument", "plainTextDocument", "rtfComponent", "rtfGroup", "rtfText", 
		"rtfTextComponent", "compileUnit"
	};

	[Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);
	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
		string[] tokenNames = new string[length];
		for (int i = 0; i < tokenNames.Length; i++) {
			tokenNames[i] = vocabulary.GetLiteralName(i);
			if (tokenNames[i] == null) {
				tokenNames[i] = vocabulary.GetSymbolicName(i);
			}

			if (tokenNames[i] == null) {
				tokenNames[i] = "<INVALID>";
			}
		}

		return tokenNames;
	}

	[Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames {
		get {
			return tokenNames;
		}
	}


	public const int
		RTFSTART=1, IgnoreGroupStart=2, GroupStart=3, GroupEnd=4, Tabstop=5, Linebreak=6, 
		DecimalEscaped=7, ControlWord=8, Whitespace=9, Escaped=10, UnicodeEscaped=11, 
		NonPrintable=12, Text=13, ASCII_NON_PRINTABLE_Plain=14, Plaintext=15, 
		IgnoreGroupNewStart=16, IgnoreGroupEnd=17, IgnoreChar=18;
	public const int
		RULE_textDocument = 0, RULE_plainTextDocument = 1, RULE_rtfComponent = 2, 
		RULE_rtfGroup = 3, RULE_rtfText = 4, RULE_rtfTextComponent = 5, RULE_compileUnit = 6;

	protected const int EOF = -1;

	public static readonly string _serializedATN =
		"\x3\xAF6F\x8320\x479D\xB75C\x4880\x1605\x191C\xAB37\x3\x14\x43\x4\x2\t"+
		"\x2\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x4\x6\t\x6\x4\a\t\a\x4\b\t\b\x3\x2"+
		"\x3\x2\x3\x2\x3\x2\x3\x2\a\x2\x16\n\x2\f\x2\xE\x2\x19\v\x2\x3\x2\x3\x2"+
		"\x3\x2\x5\x2\x1E\n\x2\x3\x3\x6\x3!\n\x3\r\x3\xE\x3\"\x3\x4\x3\x4\x5\x4"+
		"\'\n\x4\x3\x5\x3\x5\x3\x5\a\x5,\n\x5\f\x5\xE\x5/\v\x5\x3\x5\x3\x5\x3\x6"+
		"\x6\x6\x34\n\x6\r\x6\xE\x6\x35\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x5\a"+
		"?\n\a\x3\b\x3\b\x3\b\x2\x2\x2\t\x2\x2\x4\x2\x6\x2\b\x2\n\x2\f\x2\xE\x2"+
		"\x2\x2G\x2\x1D\x3\x2\x2\x2\x4 \x3\x2\x2\x2\x6&\x3\x2\x2\x2\b(\x3\x2\x2"+
		"\x2\n\x33\x3\x2\x2\x2\f>\x3\x2\x2\x2\xE@\x3\x2\x2\x2\x10\x11\x5\x4\x3"+
		"\x2\x11\x12\x5\xE\b\x2\x12\x1E\x3\x2\x2\x2\x13\x17\a\x3\x2\x2\x14\x16"+
		"\x5\x6\x4\x2\x15\x14\x3\x2\x2\x2\x16\x19\x3\x2\x2\x2\x17\x15\x3\x2\x2"+
		"\x2\x17\x18\x3\x2\x2\x2\x18\x1A\x3\x2\x2\x2\x19\x17\x3\x2\x2\x2\x1A\x1B"+
		"\x5\xE\b\x2\x1B\x1C\a\x6\x2\x2\x1C\x1E\x3\x2\x2\x2\x1D\x10\x3\x2\x2\x2"+
		"\x1D\x13\x3\x2\x2\x2\x1E\x3\x3\x2\x2\x2\x1F!\a\x11\x2\x2 \x1F\x3\x2\x2"+
		"\x2!\"\x3\x2\x2\x2\" \x3\x2\x2\x2\"#\x3\x2\x2\x2#\x5\x3\x2\x2\x2$\'\x5"+
		"\n\x6\x2%\'\x5\b\x5\x2&$\x3\x2\x2\x2&%\x3\x2\x2\x2\'\a\x3\x2\x2\x2()\a"+
		"\x5\x2\x2)-\a\n\x2\x2*,\x5\x6\x4\x2+*\x3\x2\x2\x2,/\x3\x2\x2\x2-+\x3\x2"+
		"\x2\x2-.\x3\x2\x2\x2.\x30\x3\x2\x2\x2/-\x3\x2\x2\x2\x30\x31\a\x6\x2\x2"+
		"\x31\t\x3\x2\x2\x2\x32\x34\x5\f\a\x2\x33\x32\x3\x2\x2\x2\x34\x35\x3\x2"+
		"\x2\x2\x35\x33\x3\x2\x2\x2\x35\x36\x3\x2\x2\x2\x36\v\x3\x2\x2\x2\x37?"+
		"\a\xF\x2\x2\x38?\a\b\x2\x2\x39?\a\a\x2\x2:?\a\f\x2\x2;?\a\r\x2\x2<?\a"+
		"\t\x2\x2=?\a\n\x2\x2>\x37\x3\x2\x2\x2>\x38\x3\x2\x2\x2>\x39\x3\x2\x2\x2"+
		">:\x3\x2\x2\x2>;\x3\x2\x2\x2><\x3\x2\x2\x2>=\x3\x2\x2\x2?\r\x3\x2\x2\x2"+
		"@\x41\a\x2\x2\x3\x41\xF\x3\x2\x2\x2\t\x17\x1D\"&-\x35>";
	public static readonly ATN _ATN =
		new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
}

}
