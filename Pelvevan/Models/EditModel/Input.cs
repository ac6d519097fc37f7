// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "Input")]
    public partial class Input : BaseEditModel
    {
        // No control type chosen is "" (the editor compares ControlType with "" and calls its
        // string methods); an absent attribute reads back as "".
        private string _controlType = "";
        /// <summary>
        /// A null assigned through the setter is kept as null rather than turned back into "", and
        /// XmlSerializer then leaves the attribute out. An Input whose ControlType was never set
        /// writes controlType="".
        /// </summary>
        [XmlAttribute(AttributeName = "controlType")]
        public string ControlType { get => _controlType; set { _controlType = value; PropertyChange(); } }

        /// <summary>
        /// Input.GetInputControlTypeList offers the LookUp and BusinessController inputs only for
        /// the string, int, long, short and guid data types.
        /// </summary>
        private string _lookupName;
        [XmlAttribute(AttributeName = "lookupName")]
        public string LookupName { get => _lookupName; set { _lookupName = value; PropertyChange(); } }

        /// <summary>
        /// The int attributes here (this one and the file size, height, width, quality and rows
        /// values below) are written on every save and read back as 0 when absent. No setter checks
        /// a range.
        /// </summary>
        private int _maxLength;
        [XmlAttribute(AttributeName = "maxLength")]
        public int MaxLength { get => _maxLength; set { _maxLength = value; PropertyChange(); } }

        /// <summary>
        /// Each tool string is written as its own RichTextEditorTool element directly inside Input,
        /// with no wrapping element. Reading the property before any set creates and tracks an
        /// empty collection, so callers can Add without a null check, while a replacement list goes
        /// through SetObservableCollection.
        /// </summary>
        private ObservableCollection<string> _richTextEditorTools;
        [XmlElement(ElementName = "RichTextEditorTool")]
        public ObservableCollection<string> RichTextEditorTools { get => _richTextEditorTools ??= TrackCollection(new ObservableCollection<string>()); set => SetObservableCollection(ref _richTextEditorTools, value, ObservableCollectionChanged); }

        /// <summary>
        /// Like the other bool attributes here, it is written on every save as "true" or "false",
        /// and reads back as false when absent.
        /// </summary>
        private bool _readOnly;
        [XmlAttribute(AttributeName = "readOnly")]
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; PropertyChange(); } }

        private bool _allowCustom;
        [XmlAttribute(AttributeName = "allowCustom")]
        public bool AllowCustom { get => _allowCustom; set { _allowCustom = value; PropertyChange(); } }

        private bool _allowDownload;
        [XmlAttribute(AttributeName = "allowDownload")]
        public bool AllowDownload { get => _allowDownload; set { _allowDownload = value; PropertyChange(); } }

        private string _allowedFileExtensions;
        [XmlAttribute(AttributeName = "allowedFileExtensions")]
        public string AllowedFileExtensions { get => _allowedFileExtensions; set { _allowedFileExtensions = value; PropertyChange(); } }

        /// <summary>
        /// XmlSerializer matches attribute names exactly, so saved documents read back only while
        /// this spelling is kept. Under any other spelling the flag reads as false.
        /// </summary>
        private bool _autoCompelete;
        [XmlAttribute(AttributeName = "autoCompelete")]
        public bool AutoCompelete { get => _autoCompelete; set { _autoCompelete = value; PropertyChange(); } }

        private string _controllerName;
        [XmlAttribute(AttributeName = "controllerName")]
        public string ControllerName { get => _controllerName; set { _controllerName = value; PropertyChange(); } }

        private bool _inlinePreview;
        [XmlAttribute(AttributeName = "inlinePreview")]
        public bool InlinePreview { get => _inlinePreview; set { _inlinePreview = value; PropertyChange(); } }

        private int _maxFileSize;
        [XmlAttribute(AttributeName = "maxFileSize")]
        public int MaxFileSize { get => _maxFileSize; set { _maxFileSize = value; PropertyChange(); } }

        private int _maxHeight;
        [XmlAttribute(AttributeName = "maxHeight")]
        public int MaxHeight { get => _maxHeight; set { _maxHeight = value; PropertyChange(); } }

        private int _maxWidth;
        [XmlAttribute(AttributeName = "maxWidth")]
        public int MaxWidth { get => _maxWidth; set { _maxWidth = value; PropertyChange(); } }

        private int _quality;
        [XmlAttribute(AttributeName = "quality")]
        public int Quality { get => _quality; set { _quality = value; PropertyChange(); } }

        private bool _showPreview;
        [XmlAttribute(AttributeName = "showPreview")]
        public bool ShowPreview { get => _showPreview; set { _showPreview = value; PropertyChange(); } }

        private bool _showTimestamp;
        [XmlAttribute(AttributeName = "showTimestamp")]
        public bool ShowTimestamp { get => _showTimestamp; set { _showTimestamp = value; PropertyChange(); } }

        /// <summary>
        /// TextBoxMultiLine, TextBoxPassword and TextBoxRows are stored independently; no setter
        /// clears or checks the others.
        /// </summary>
        private bool _textBoxMultiLine;
        [XmlAttribute(AttributeName = "textBoxMultiLine")]
        public bool TextBoxMultiLine { get => _textBoxMultiLine; set { _textBoxMultiLine = value; PropertyChange(); } }

        private bool _textBoxPassword;
        [XmlAttribute(AttributeName = "textBoxPassword")]
        public bool TextBoxPassword { get => _textBoxPassword; set { _textBoxPassword = value; PropertyChange(); } }

        private int _textBoxRows;
        [XmlAttribute(AttributeName = "textBoxRows")]
        public int TextBoxRows { get => _textBoxRows; set { _textBoxRows = value; PropertyChange(); } }
    }
}
