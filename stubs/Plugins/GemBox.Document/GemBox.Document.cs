// Stand-in for GemBox.Document (commercial, not served here): no licence key is valid, so no document loads.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GemBox.Document
{
    public static class ComponentInfo
    {
        internal static string LicenseKey { get; private set; }

        public static void SetLicense(string serialKey) => LicenseKey = serialKey;
    }

    public class LoadOptions
    {
        public static LoadOptions DocDefault { get; } = new LoadOptions();
    }

    public enum ElementType { TextBox }

    public class DocumentModel
    {
        public static DocumentModel Load(string path, LoadOptions options) =>
            throw new InvalidOperationException($"GemBox.Document: the licence key '{ComponentInfo.LicenseKey}' is not valid, so '{path}' cannot be loaded.");

        public ContentRange Content { get; } = new ContentRange();

        /// <summary>
        /// Always empty here, unlike GemBox.Document, which returns the matching elements.
        /// </summary>
        public IEnumerable<Element> GetChildElements(bool recursively, params ElementType[] filterElements) => Enumerable.Empty<Element>();
    }

    public class ContentRange
    {
        public void Delete() { }

        /// <summary>
        /// Always empty here; in GemBox.Document it gives the range's text.
        /// </summary>
        public override string ToString() => "";
    }

    public abstract class Element
    {
        public Element Parent { get; internal set; }

        public ContentRange Content { get; } = new ContentRange();
    }

    public abstract class Block : Element
    {
        public BlockCollection ParentCollection { get; internal set; }

        public abstract Block Clone(bool cloneChildren);
    }

    public class BlockCollection : Collection<Block> { }

    public class Paragraph : Block
    {
        public override Block Clone(bool cloneChildren) => new Paragraph();
    }

    public class TextBox : Element
    {
        public BlockCollection Blocks { get; } = new BlockCollection();
    }
}
