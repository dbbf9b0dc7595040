/*
 * Splits template text into a flat list of blocks delimited by "<!--##" and "##-->" and lets
 * callers walk them through a 1-based current index. Plain text between markers becomes content. A
 * marker body starting with "=", "~" or "@" becomes a named block, and any other body becomes
 * script. Parse must run first, because the block properties read the text and list it stores;
 * BlockID then picks the current block. Static helpers fetch a cached session through the
 * project's file cache and expand include tags within it recursively. The file also holds
 * serializable phrase and custom-script containers, a session descriptor read from XML attributes,
 * and settings merged from a config file and a theme file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DORLERO
{
    /// <summary>
    /// Read and written as a LanguagePhrases XML root; every list is marked JsonIgnore, so the JSON
    /// form of this type carries none of them.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("LanguagePhrases")]
    public class AGPLanguagePhrases
    {
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("ProjectPhrase")]
        [ComVisible(false)]
        public List<AGPLanguage.AGProjectPhrase> ProjectPhrases = new List<AGPLanguage.AGProjectPhrase>();

        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("MenuPhrase")]
        [ComVisible(false)]
        public List<AGPLanguage.AGMenuPhrase> MenuPhrases = new List<AGPLanguage.AGMenuPhrase>();

        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("TablePhrase")]
        [ComVisible(false)]
        public List<AGPLanguage.AGTablePhrase> TablePhrases = new List<AGPLanguage.AGTablePhrase>();

        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlElement("FieldPhrase")]
        [ComVisible(false)]
        public List<AGPLanguage.AGFieldPhrase> FieldPhrases = new List<AGPLanguage.AGFieldPhrase>();

        public AGPLanguagePhrases()
        {
        }
    }
    /// <summary>
    /// Parse fills Blocks; the Block* properties then expose the block at BlockIdx, counting from
    /// 1.
    /// </summary>
    public class AGPParser
    {
        /// <summary>
        /// Parse assigns Content, Script, FunctionIndent and Language. Unknown is what BlockType
        /// reports when no valid block is selected.
        /// </summary>
        public enum AGBlockType
        {
            Script,
            Function,
            FunctionIndent,
            Language,
            Content,
            Unknown
        }

        /// <summary>
        /// Source text from the last Parse; blocks refer into it by position and length.
        /// </summary>
        private string Text = "";

        /// <summary>
        /// 1-based index of the current block, where 0 means none. During Parse it doubles as the
        /// running block count.
        /// </summary>
        private int BlockIdx = 0;

        private List<AGBlock> Blocks = new List<AGBlock>();

        public class AGBlock
        {
            public AGBlockType BlockType;
            public string BlockName = "";
            public string BlockIndent = "";
            /// <summary>
            /// Start offset into Text. For named blocks it points past the leading sign, so the
            /// value excludes "=", "~" or "@".
            /// </summary>
            public int BlockStartPos;
            public int BlockLen;
        }

        private const string cStartStr = "<!--##";
        private const string cEndStr = "##-->";
        /// <summary>
        /// A marker body whose first character is one of these is a named block rather than script.
        /// </summary>
        private const string cSpecialBlocks = "=~@";

        public AGBlockType BlockType
        {
            get
            {
                // Out-of-range indexes give Unknown here, while BlockName and BlockIndent give
                // null and BlockValue gives an empty string.
                if (BlockIdx > 0 && BlockIdx <= Blocks.Count)
                    return Blocks.ElementAt(BlockIdx - 1).BlockType;
                else
                    return AGBlockType.Unknown;
            }
        }

        public string BlockName
        {
            get
            {
                if (BlockIdx > 0 && BlockIdx <= Blocks.Count)
                    return Blocks.ElementAt(BlockIdx - 1).BlockName;
                else
                    return null;
            }
        }

        public string BlockValue
        {
            get
            {
                if (BlockIdx > 0 && BlockIdx <= Blocks.Count)
                {
                    AGBlock blk = Blocks.ElementAt(BlockIdx - 1);
                    // For a script this is the raw code between the markers; for named blocks it
                    // is the untrimmed text after the sign, whereas BlockName holds the trimmed
                    // text.
                    return Text.Substring(blk.BlockStartPos, blk.BlockLen);
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public string BlockIndent
        {
            get
            {
                if (BlockIdx > 0 && BlockIdx <= Blocks.Count)
                    return Blocks.ElementAt(BlockIdx - 1).BlockIndent;
                else
                    return null;
            }
        }

        public int BlockID
        {
            get
            {
                return BlockIdx;
            }
            set
            {
                // Out-of-range values are ignored without error, so the index stays where it was.
                // Index 0 cannot be set here.
                if (value > 0 && value <= Blocks.Count)
                    BlockIdx = value;
            }
        }

        public int Count
        {
            get { return Blocks.Count; }
        }

        /// <summary>
        /// Example: "ab&lt;!--##=x##--&gt;cd" yields three blocks. First, content "ab" at (0,2).
        /// Second, a named block at start 9 with length 1, named "x", of type FunctionIndent.
        /// Third, content "cd" at (15,2). On return BlockIdx equals the block count, so the current
        /// block is the last one until BlockID is set.
        /// </summary>
        public void Parse(string sSrc)
        {
            Text = sSrc;
            BlockIdx = 0;
            Blocks.Clear();

            // Position of '<!--##'
            int sIdx = 0;
            // eIdx is the next opening marker and sIdx the start of text not yet placed in a
            // block.
            int eIdx = sSrc.IndexOf(cStartStr, sIdx, StringComparison.InvariantCultureIgnoreCase);
            int eIdx2 = 0;
            bool Execute = false;

            while (eIdx >= 0)
            {
                // Need to add content.
                if (eIdx > sIdx)
                {
                    BlockIdx++;
                    AGBlock blk = new AGBlock();
                    blk.BlockType = AGBlockType.Content;
                    blk.BlockName = "";
                    blk.BlockStartPos = sIdx;
                    blk.BlockLen = eIdx - sIdx;
                    Blocks.Add(blk);
                }

                // Check if '=' found
                string sYN = eIdx + cStartStr.Length < sSrc.Length ? sSrc.Substring(eIdx + cStartStr.Length, 1) : string.Empty;
                // If the opener ends the text, sYN is empty and IndexOf("") returns 0, so Execute
                // is false. The missing end marker then sends this case to the incomplete-block
                // error.
                Execute = cSpecialBlocks.IndexOf(sYN) < 0;

                // Find end string
                int eIdx3 = sSrc.IndexOf(cEndStr, eIdx + cStartStr.Length, StringComparison.InvariantCultureIgnoreCase);
                // Scanning for the end marker starts after the opener, so a closer inside the
                // opener itself is never matched.
                if (eIdx3 >= 0)
                {
                    // Nested blocks checking
                    eIdx2 = sSrc.IndexOf(cStartStr, eIdx + cStartStr.Length, StringComparison.InvariantCultureIgnoreCase);
                    // eIdx2 is the next opener after this one. If it lies beyond the closer, or
                    // there is none, the block is well formed. The two markers cannot start at the
                    // same index because their first characters differ.
                    if (eIdx2 > eIdx3 || eIdx2 < 0)
                    {
                        if (Execute)
                        {
                            // BlockIdx is raised before Add, so it equals the new block's 1-based
                            // number.
                            BlockIdx++;
                            int blk_sIdx = eIdx + cStartStr.Length;
                            int blk_Len = eIdx3 - blk_sIdx;
                            AGBlock blk = new AGBlock();
                            blk.BlockType = AGBlockType.Script;
                            blk.BlockName = "";
                            blk.BlockStartPos = blk_sIdx;
                            blk.BlockLen = blk_Len;
                            Blocks.Add(blk);
                        }
                        else
                        {
                            BlockIdx++;
                            int blk_sIdx = eIdx + cStartStr.Length + 1;
                            int blk_Len = eIdx3 - blk_sIdx;
                            // OpSign is the character just before blk_sIdx and is always one of
                            // cSpecialBlocks here, so the default case below is not reached.
                            string OpSign = sSrc.Substring(blk_sIdx - 1, 1);
                            string sBlock = sSrc.Substring(blk_sIdx, blk_Len);
                            
                            AGBlock blk = new AGBlock();

                            switch (OpSign)
                            {
                                case "=":
                                    blk.BlockType = AGBlockType.FunctionIndent;
                                    if (BlockIdx > 1)
                                    {
                                        // BlockIdx - 2 is the 0-based index of the block added
                                        // just before this one, since this block is not in the
                                        // list yet.
                                        AGBlock last_blk = Blocks.ElementAt(BlockIdx - 2);
                                        if (last_blk.BlockType == AGBlockType.Content)
                                        {
                                            string sContent = Text.Substring(last_blk.BlockStartPos, last_blk.BlockLen);
                                            // The indent is taken from the whitespace that ends
                                            // the preceding content, for example "    " when that
                                            // content ends with "\n    ".
                                            blk.BlockIndent = GetIndent(sContent);
                                        }
                                    }
                                    break;
                                case "~":
                                    blk.BlockType = AGBlockType.FunctionIndent;
                                    if (BlockIdx > 1)
                                    {
                                        AGBlock last_blk = Blocks.ElementAt(BlockIdx - 2);
                                        if (last_blk.BlockType == AGBlockType.Content)
                                        {
                                            string sContent = Text.Substring(last_blk.BlockStartPos, last_blk.BlockLen);
                                            blk.BlockIndent = GetIndent(sContent);
                                        }
                                    }
                                    break;
                                case "@":
                                    blk.BlockType = AGBlockType.Language;
                                    break;
                                default:
                                    break;
                            }

                            // The trimmed marker body becomes the name that callers read through
                            // BlockName.
                            blk.BlockName = sBlock.Trim();
                            blk.BlockStartPos = blk_sIdx;
                            blk.BlockLen = blk_Len;
                            Blocks.Add(blk);
                        }
                        // Parsing resumes after the closer, and the nested-check result is reused
                        // as the next opener.
                        sIdx = eIdx3 + cEndStr.Length;
                        eIdx = eIdx2;
                    }
                    else if (eIdx2 < eIdx3)
                    {
                        // Line and column are computed from the text before the nested opener,
                        // splitting on "\r\n" only. Example: for an opener on the 15th line, ln is
                        // 15, and col counts the characters before it on that line.
                        string[] arr = sSrc.Substring(0, eIdx2).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        int ln = arr.Length;
                        int col = arr[ln - 1].Length;
                        if (AGPVars.PROJ != null)
                            AGPVars.PROJ.ProjErr = "***Nested blocks found at line " + ln.ToString() + " column " + col.ToString() + ". Generation failed.";

                        int maxln = arr.Length - 1;
                        // Up to eleven lines are listed, ending with the partial line before the
                        // marker. For ln 15 this is arr[4] through arr[14].
                        int minln = maxln - 10;
                        if (minln < 0) minln = 0;
                        if (AGPVars.PROJ != null)
                        {
                            AGPVars.PROJ.ProjErr += "\r\nError lines:";
                            for (int x = minln; x <= maxln; x++)
                                AGPVars.PROJ.ProjErr += "\r\n" + arr[x];
                        }

                        return;
                    }
                }
                else
                {
                    // Here the position reported is the unclosed opener itself, not a later
                    // marker.
                    string[] arr = sSrc.Substring(0, eIdx).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    int ln = arr.Length;
                    int col = arr[ln - 1].Length;
                    if (AGPVars.PROJ != null)
                        AGPVars.PROJ.ProjErr = "***Incomplete block found at line " + ln.ToString() + " column " + col.ToString() + ". Generation failed.";

                    int maxln = arr.Length - 1;
                    int minln = maxln - 10;
                    if (minln < 0) minln = 0;
                    if (AGPVars.PROJ != null)
                    {
                        AGPVars.PROJ.ProjErr += "\r\nError lines:";
                        for (int x = minln; x <= maxln; x++)
                            AGPVars.PROJ.ProjErr += "\r\n" + arr[x];
                    }

                    return;
                }
            }

            eIdx = sSrc.Length;
            // Trailing text after the last closer, or the whole text when no marker exists,
            // becomes a final content block. An empty source yields no blocks.
            if (sIdx < eIdx)
            {
                BlockIdx++;
                int blk_sIdx = sIdx;
                int blk_Len = eIdx - blk_sIdx;
                AGBlock blk = new AGBlock();
                blk.BlockType = AGBlockType.Content;
                blk.BlockName = "";
                blk.BlockStartPos = blk_sIdx;
                blk.BlockLen = blk_Len;
                Blocks.Add(blk);
            }
        }

        /// <summary>
        /// Walks backwards over spaces and tabs. On reaching "\n" it returns what follows it; on
        /// reaching any other character it returns an empty string. A string made only of spaces
        /// and tabs is returned whole. Examples: "foo\n\t" gives "\t", and "x = " gives "".
        /// </summary>
        private string GetIndent(string str)
        {
            int len = str.Length;
            for (int i = len - 1; i >= 0; i--)
            {
                string ch = str.Substring(i, 1);
                if (ch != " " && ch != "\t")
                {
                    if (ch == "\n")
                        return str.Substring(i + 1);
                    else
                        return string.Empty;
                }
            }
            return str;
        }

        /// <summary>
        /// An unknown session yields an empty string, which GetInclude returns unchanged.
        /// </summary>
        public static string GetSession(string sFileID, string sSessID)
        {
            string sSessSrc = String.Empty;
            if (AGPVars.PROJ.FileCache != null)
                sSessSrc = AGPVars.PROJ.FileCache.GetSession(sFileID, sSessID);
            return GetInclude(sSessSrc);
        }

        /// <summary>
        /// Example: "A&lt;!--##include f/s##--&gt;B" becomes "A" + the expanded session "s" of file
        /// "f" + "B". The opening tag is 13 characters, so the reference text starts at index 14.
        /// </summary>
        private static string GetInclude(string sSrc)
        {
            string sStart = "<!--##include";
            string sEnd = AGPParser.cEndStr;

            // Search for include file
            List<string> list = new List<string>();
            int idx = 0;
            int idx2 = sSrc.IndexOf(sStart, idx, StringComparison.InvariantCultureIgnoreCase);
            while (idx2 >= 0)
            {
                AGPVars.STATUS.Refresh();

                // Add the content before the "include"
                list.Add(sSrc.Substring(idx, idx2 - idx));

                // Get the Include tag
                int endIdx = sSrc.IndexOf(sEnd, idx2 + sStart.Length, StringComparison.InvariantCultureIgnoreCase);
                if (endIdx >= 0)
                {
                    // The text between the tag and the end marker is expected to be
                    // "file/session".
                    string sIFile = sSrc.Substring(idx2 + sStart.Length, endIdx - (idx2 + sStart.Length)).Trim();

                    string[] arr = sIFile.Split('/');
                    // References that do not split into exactly two parts are dropped, so the tag
                    // produces no output.
                    if (arr.Length == 2)
                    {
                        // Execute the session function
                        list.Add(GetInclude(GetSession(arr[0].Trim(), arr[1].Trim())));
                    }
                    // Scanning continues after this tag's end marker.
                    idx = endIdx + sEnd.Length;
                    idx2 = sSrc.IndexOf(sStart, idx, StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    // Something is wrong with session tag, just ignore.
                    idx = idx2;
                    break;
                }
            }

            list.Add(sSrc.Substring(idx));

            // The pieces were collected in source order, so joining them with no separator
            // rebuilds the text with each include replaced.
            return String.Join("", list.ToArray());
        }
    }
    public class AGPSession
    {
        /// <summary>
        /// Copies nine attributes of the node into the fields below through common.GetNodeAtt;
        /// nothing else is read from the node.
        /// </summary>
        public void Load(System.Xml.XmlNode node)
        {
            SessType = common.GetNodeAtt(node, "type");
            SessValue = common.GetNodeAtt(node, "value");
            SessParm = common.GetNodeAtt(node, "parm");
            SessIFile = common.GetNodeAtt(node, "ifile");
            SessCond = common.GetNodeAtt(node, "cond");
            SessExt = common.GetNodeAtt(node, "extension");
            SessAction = common.GetNodeAtt(node, "action");
            SessLocation = common.GetNodeAtt(node, "location");
            SessLocType = common.GetNodeAtt(node, "loctype");
        }

        public string SessType = "";
        public string SessValue = "";
        public string SessParm = "";
        public string SessIFile = "";
        public string SessCond = "";
        public string SessExt = "";
        public string SessAction = "";
        public string SessLocation = "";
        public string SessLocType = "";
    }
    internal class AGPSettings
    {
        internal class AGPSetting
        {
            public string SectionName = "";
            public string SettingName = "";
            public string SettingId = "";
            public string SettingType = "";
            public string DefaultValue = "";
        }

        /// <summary>
        /// Holds settings from both files in load order. Lookups use Find and so return the first
        /// entry for a section and id.
        /// </summary>
        internal List<AGPSetting> settings = new List<AGPSetting>();

        internal AGPSettings()
        {
            // Settings are loaded on construction. A failure is reported through ProjErr and the
            // false result, and no exception reaches the caller.
            this.LoadSettings();
        }

        /// <summary>
        /// Entries are appended without clearing, so a second call adds a second copy of each one.
        /// </summary>
        internal bool LoadSettings()
        {
            string configFile = "";
            try
            {
                configFile = common.LoadRegDefault("ConfigFile");
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                // With no resolver, the document loader does not fetch external resources such as
                // DTDs referenced by the file.
                xmldoc.XmlResolver = null;
                xmldoc.Load(configFile);
                System.Xml.XmlNodeList nodeLst = xmldoc.SelectNodes("ew-setting/section");
                foreach (System.Xml.XmlNode node in nodeLst)
                {
                    string SectionName = GetNodeAtt(node, "name");
                    System.Xml.XmlNodeList subNodes = node.SelectNodes("setting");
                    foreach (System.Xml.XmlNode subNode in subNodes)
                    {
                        string SettingName = GetNodeAtt(subNode, "name");
                        string SettingId = GetNodeAtt(subNode, "id");
                        string SettingType = GetNodeAtt(subNode, "type");
                        // A setting without a type attribute is treated as "String".
                        if (String.IsNullOrEmpty(SettingType))
                            SettingType = "String";
                        string DefaultValue = GetNodeAtt(subNode, "value");

                        AGPSetting setting = new AGPSetting();
                        setting.SectionName = SectionName;
                        setting.SettingName = SettingName;
                        setting.SettingId = SettingId;
                        setting.SettingType = SettingType;
                        setting.DefaultValue = DefaultValue;

                        this.settings.Add(setting);
                    }
                }

                // Theme
                configFile = common.CombinePath(common.LoadRegDefault("ThemeFolder"), "theme.xml");
                // The same document object is reused for the theme file; Load replaces its
                // previous content.
                xmldoc.Load(configFile);
                nodeLst = xmldoc.SelectNodes("ew-theme/category");
                foreach (System.Xml.XmlNode node in nodeLst)
                {
                    // Styles from every category go into one "Theme" section, so a style id
                    // repeated across categories is found only in the first category.
                    string SectionName = "Theme";
                    System.Xml.XmlNodeList subNodes = node.SelectNodes("style");
                    foreach (System.Xml.XmlNode subNode in subNodes)
                    {
                        string SettingName = GetNodeAtt(subNode, "name");
                        string SettingId = GetNodeAtt(subNode, "id");
                        string SettingType = GetNodeAtt(subNode, "type");
                        // Colour styles are stored as strings, like untyped ones.
                        if (String.IsNullOrEmpty(SettingType) || SettingType.ToLowerInvariant() == "color")
                            SettingType = "String";
                        // Theme defaults come from the "default" attribute, while config settings
                        // use "value".
                        string DefaultValue = GetNodeAtt(subNode, "default");

                        AGPSetting setting = new AGPSetting();
                        setting.SectionName = SectionName;
                        setting.SettingName = SettingName;
                        setting.SettingId = SettingId;
                        setting.SettingType = SettingType;
                        setting.DefaultValue = DefaultValue;

                        this.settings.Add(setting);
                    }
                }

                xmldoc = null;
                return true;
            }
            catch (Exception)
            {
                // configFile still names whichever file was being loaded when the failure
                // happened, and entries added before it stay in the list.
                if (AGPVars.PROJ != null)
                    AGPVars.PROJ.ProjErr = "Unable to load settings from file: " + configFile + ". Please check.";
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string when either key is empty or nothing matches, and "String" when
        /// the stored type is empty.
        /// </summary>
        internal string LoadSettingType(string Section, string Id) {
            if (!string.IsNullOrEmpty(Section) && !string.IsNullOrEmpty(Id)) {
                AGPSetting setting = settings.Find(s => s.SectionName == Section && s.SettingId == Id);
                if (setting != null)
                    return ((String.IsNullOrEmpty(setting.SettingType)? "String": setting.SettingType));
            }
            return String.Empty;
        }

        internal string LoadSettingValue(string Section, string Id)
        {
            if (!string.IsNullOrEmpty(Section) && !string.IsNullOrEmpty(Id)) {
                AGPSetting setting = settings.Find(s => s.SectionName == Section && s.SettingId == Id);
                if (setting != null)
                    return setting.DefaultValue;
            }
            return String.Empty;
        }

        /// <summary>
        /// Adds Project-section defaults only for ids not already present, so values already in
        /// Properties are never overwritten.
        /// </summary>
        internal void Load(ref List<AGPProject.AGProperty> Properties)
        {
            foreach (var setting in this.settings)
            {
                if (setting.SectionName == "Project")
                {
                    if (!Properties.Exists(s => s.Id == setting.SettingId))
                    {
                        AGPProject.AGProperty s = new AGPProject.AGProperty();
                        s.Id = setting.SettingId;
                        s.Type = setting.SettingType;
                        s.Value = setting.DefaultValue;
                        Properties.Add(s);
                    }
                }
            }
        }

        private string GetNodeAtt(System.Xml.XmlNode node, string Name)
        {
            if (node != null)
            {
                // A missing attribute gives an empty string rather than null.
                System.Xml.XmlNode xn = node.Attributes.GetNamedItem(Name);
                if (xn != null)
                    return xn.Value;
            }
            return string.Empty;
        }

    }
    [Serializable]
    public class AGPCustomScript
    {
        /// <summary>
        /// Neither XML nor JSON stores it, so it is empty after loading.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public int Seq {get; set;} = 0;

        private string _ScriptType = "";
        [System.Xml.Serialization.XmlAttribute("ScriptType")]
        public string ScriptType
        {
            get { return this._ScriptType; }
            // Null or empty input is stored as "", so the getter never returns null. Each
            // assignment marks the project dirty.
            set { AGPVars.IsDirty = true; this._ScriptType = string.IsNullOrEmpty(value)? "" : value; }
        }

        private string _ScriptCodeType = "";
        [System.Xml.Serialization.XmlAttribute("ScriptCodeType")]
        public string ScriptCodeType
        {
            get { return this._ScriptCodeType; }
            set { AGPVars.IsDirty = true; this._ScriptCodeType = string.IsNullOrEmpty(value) ? "" : value; }
        }

        private string _ScriptName = "";
        [System.Xml.Serialization.XmlAttribute("ScriptName")]
        public string ScriptName
        {
            get { return this._ScriptName; }
            set { AGPVars.IsDirty = true; this._ScriptName = string.IsNullOrEmpty(value) ? "" : value; }
        }

        private string _ScriptCtrlID = "";
        [System.Xml.Serialization.XmlAttribute("ScriptCtrlID")]
        public string ScriptCtrlID
        {
            get { return this._ScriptCtrlID; }
            set { AGPVars.IsDirty = true; this._ScriptCtrlID = string.IsNullOrEmpty(value) ? "" : value; }
        }

        private string _ScriptL1Key = "";
        [System.Xml.Serialization.XmlAttribute("ScriptL1Key")]
        public string ScriptL1Key
        {
            get { return this._ScriptL1Key; }
            set { AGPVars.IsDirty = true; this._ScriptL1Key = string.IsNullOrEmpty(value) ? "" : value; }
        }

        private string _ScriptL2Key = "";
        [System.Xml.Serialization.XmlAttribute("ScriptL2Key")]
        public string ScriptL2Key
        {
            get {  return this._ScriptL2Key; }
            set { AGPVars.IsDirty = true; this._ScriptL2Key = string.IsNullOrEmpty(value) ? "" : value; }
        }

        /// <summary>
        /// XML stores the code through ScriptCodeCData; JSON writes this property directly.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ScriptCode {get; set;}

        /// <summary>
        /// Lets XmlSerializer write the code as the element's CDATA text content instead of an
        /// escaped string.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Xml.Serialization.XmlText]
        public System.Xml.XmlNode[] ScriptCodeCData
        {
            get
            {
                return new System.Xml.XmlNode[] { new System.Xml.XmlDocument().CreateCDataSection(this.ScriptCode) };
            }
            set
            {
                // A missing value becomes an empty string; otherwise the first node's text is
                // taken as the code.
                if (value == null)
                    this.ScriptCode = "";
                else
                    this.ScriptCode = value[0].Value;
            }
        }
    }
    /// <summary>
    /// ScriptItem is declared as the default member for late-bound callers.
    /// </summary>
    [System.Reflection.DefaultMember("ScriptItem")]
    public class AGPCustomScripts
    {
        /// <summary>
        /// Reads the sequence counter kept on the current project.
        /// </summary>
        internal int curSeq
        {
            get { return AGPVars.PROJ.curScriptSeq; }
        }

        /// <summary>
        /// Each member forwards to AGPVars.PROJ, so a project must be loaded before this object is
        /// used.
        /// </summary>
        public bool Add(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key)
        {
            return AGPVars.PROJ.AddScript(ScriptType, CodeType, Name, CtrlID, L1Key, L2Key);
        }

        public bool Change(string OldName, string NewName)
        {
            return AGPVars.PROJ.ChangeScript(OldName, NewName);
        }

        public int Count()
        {
            return AGPVars.PROJ.ScriptCount;
        }

        public bool Delete(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key)
        {
            return AGPVars.PROJ.DeleteScript(ScriptType, CodeType, Name, CtrlID, L1Key, L2Key);
        }

        public bool ScriptExist(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key)
        {
            return AGPVars.PROJ.ScriptExist(ScriptType, CodeType, Name, CtrlID, L1Key, L2Key);
        }

        public AGPCustomScript ScriptItem(string ScriptType, string CodeType, string Name, string CtrlID, string L1Key, string L2Key)
        {
            return AGPVars.PROJ.ScriptItem(ScriptType, CodeType, Name, CtrlID, L1Key, L2Key);
        }

        /// <summary>
        /// Looks a script up by its sequence number through the project.
        /// </summary>
        public AGPCustomScript Seq(int Index)
        {
            return AGPVars.PROJ.ScriptSeq(Index);
        }
    }
}
