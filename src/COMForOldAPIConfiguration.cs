/*
 * Configures a call to one method of a COM DLL. The user picks the DLL, then a class from its type
 * library, then a method of that class's default interface. An XML description of the method
 * (ESBSDL) is then built or edited, and an adapter ProgID and adapter context are set. The caller
 * fills the public fields before showing the dialog. Load copies them into the controls, and OK
 * validates the input, writes the fields back and sets bSucceed. The class and method lists are
 * read from the type library, through the TLI interop, only when their drop-downs open. classTypes
 * caches each class's TypeInfo by name; when the typed class is not cached, the file is read
 * again.
 */
namespace SelsaRo.AIF.MOM.MOMProtocol
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// The public fields are both input and output. Read them back after ShowDialog, and trust them
    /// only when bSucceed is true.
    /// </summary>
    public class COMForOldAPIConfiguration : Form
    {
        public string APIAdapterContext = "";
        public string AssemblyPath = "";
        public string ClassName = "";
        private Button butAsmPath;
        private Button butAutoGenerate;
        private Button butCancel;
        private Button butEdit;
        private Button butOk;
        private Button butView;
        private ComboBox cmbClass;
        private ComboBox cmbMethod;
        private IContainer components;
        /// <summary>
        /// Holds the XML interface description as one string. An empty or null value means no
        /// interface is defined yet, and OK and View both refuse it.
        /// </summary>
        public string ESBSDL = "";
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        /// <summary>
        /// Maps each listed class name to its TypeInfo. It is rebuilt on every class drop-down, so
        /// after Load it stays empty until that list is opened.
        /// </summary>
        private System.Collections.Hashtable classTypes = new System.Collections.Hashtable();
        private System.Collections.Hashtable methodInfos = new System.Collections.Hashtable();
        private OpenFileDialog openFileDialog1;
        public string sAdapterProgID = "";
        /// <summary>
        /// Set to true only by a successful OK. Both drop-downs reset it to false.
        /// </summary>
        public bool bSucceed;
        /// <summary>
        /// Built as TypeLibName + "." + class name. For example, library "Calc" and class "Adder"
        /// give "Calc.Adder".
        /// </summary>
        public string sProgID = "";
        public string MethodName = "";
        public string TypeLibName = "";
        private Button butAdaCtxEdit;
        private TextBox txtAdapterProgID;
        private TextBox txtAsmPath;
        private TextBox txtProgID;

        public COMForOldAPIConfiguration()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The dialog starts in the folder of the AssemblyPath field, not the text box. Choosing a
        /// file clears the class and method, because they belonged to the previous library.
        /// </summary>
        private void butAsmPath_Click(object sender, EventArgs e)
        {
            string filePath = COMForOldAPICommon.FilePathFormatter.GetFilePath(this.AssemblyPath);
            if (!string.IsNullOrEmpty(filePath))
            {
                // This only works when GetFilePath returns a path whose folder can be resolved. An
                // empty result leaves the dialog's default folder in place.
                this.openFileDialog1.InitialDirectory = new System.IO.FileInfo(filePath).Directory.FullName;
            }
            this.openFileDialog1.Filter = "COM DLL (*.dll)|*.dll";
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.txtAsmPath.Text = this.openFileDialog1.FileName;
                this.cmbClass.Items.Clear();
                this.cmbClass.Text = "";
                this.cmbMethod.Items.Clear();
                this.cmbMethod.Text = "";
            }
        }

        private void butAutoGenerate_Click(object sender, EventArgs e)
        {
            this.ConstructESBSDL();
        }

        /// <summary>
        /// A method name is needed here, but it does not have to match the DLL, because only the
        /// typed text is passed on.
        /// </summary>
        private void butEdit_Click(object sender, EventArgs e)
        {
            if (this.cmbMethod.Text.Trim().Length == 0)
            {
                MessageBox.Show("方法名不能为空.");
            }
            else
            {
                DefMethodInterfaceFrm frm = new DefMethodInterfaceFrm();
                frm.IsVB = true;
                frm.sMethodName = this.cmbMethod.Text.Trim();
                frm.sESBSDL = this.ESBSDL;
                // IsAppend tells the editor whether it starts from nothing (true) or changes the
                // existing description (false).
                if ((this.ESBSDL == null) || (this.ESBSDL.Length == 0))
                {
                    frm.IsAppend = true;
                }
                else
                {
                    frm.IsAppend = false;
                }
                frm.ShowDialog();
                // The editor's XML is adopted only on success, so cancelling keeps the previous
                // ESBSDL.
                if (frm.Succeeded)
                {
                    this.ESBSDL = frm.sESBSDL;
                }
            }
        }

        private void butView_Click(object sender, EventArgs e)
        {
            // Like OK, view needs an interface that has been generated or edited.
            if ((this.ESBSDL == null) || (this.ESBSDL.Length == 0))
            {
                MessageBox.Show("接口定义不完整.");
                return;
            }
            MsgSchemaViewFrm frm = new MsgSchemaViewFrm();
            frm.sCaption = this.sProgID;
            XmlDocument document = new XmlDocument();
            // Needs ESBSDL to hold well-formed XML. LoadXml throws on a malformed string.
            document.LoadXml(this.ESBSDL);
            // The XML declaration is written into the string first, and FormatXmlString then adds
            // to it through the ref argument, starting from the document element.
            string sMsgSchema = " <?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n";
            Common.FormatXmlString(document.DocumentElement, ref sMsgSchema, "");
            frm.sMsgSchema = sMsgSchema;
            frm.bReadOnly = true;
            frm.ShowDialog();
        }

        /// <summary>
        /// The checks run in order: interface, then ProgID, then adapter ProgID, and the first
        /// failure shows a message and stops. AssemblyPath is stored from the text box even if a
        /// later check fails.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            if ((this.ESBSDL != null) && (this.ESBSDL.Length != 0))
            {
                this.AssemblyPath = this.txtAsmPath.Text.Trim();
                // The check uses the sProgID field, which is set by picking a class or by
                // generation, not by typing. txtProgID is read-only.
                if (this.sProgID.Trim() == "")
                {
                    MessageBox.Show("ProgId不能为空.");
                    this.txtProgID.Focus();
                }
                else if (this.txtAdapterProgID.Text.Trim() == "")
                {
                    MessageBox.Show("适配器ProgId不能为空.");
                    this.txtAdapterProgID.Focus();
                }
                else
                {
                    // MethodName takes the untrimmed text, and ModifyMethodName writes that exact
                    // text into the XML.
                    this.MethodName = this.cmbMethod.Text;
                    this.sAdapterProgID = this.txtAdapterProgID.Text.Trim();
                    // The method name can be typed after the XML was generated or edited. This
                    // rewrites the operation name in the XML so that it matches MethodName. XML
                    // that cannot be read keeps the dialog open.
                    if (this.ModifyMethodName())
                    {
                        this.bSucceed = true;
                        base.Close();
                    }
                }
            }
            else
            {
                MessageBox.Show("接口定义不完整.");
            }
        }

        /// <summary>
        /// Reads the type library again each time the list opens, replacing both the items and the
        /// cache. A missing file only shows a message.
        /// </summary>
        private void cmbClass_DropDown(object sender, EventArgs e)
        {
            if (this.txtAsmPath.Text.Trim() != "")
            {
                this.cmbClass.Items.Clear();
                string filePath = COMForOldAPICommon.FilePathFormatter.GetFilePath(this.txtAsmPath.Text.Trim());
                if (!System.IO.File.Exists(filePath))
                {
                    MessageBox.Show(string.Format("文件{0}不存在", filePath));
                }
                else
                {
                    this.bSucceed = false;
                    this.classTypes.Clear();
                    Interop.TLI.TLIApplication application = new Interop.TLI.TLIApplication();
                    Interop.TLI.TypeLibInfo libInfo = application.TypeLibInfoFromFile(filePath);
                    // When the library name changes, the ProgID box shows the bare library name
                    // until a class is chosen.
                    if (this.TypeLibName != libInfo.Name)
                    {
                        this.TypeLibName = libInfo.Name;
                        this.txtProgID.Text = this.TypeLibName;
                    }
                    foreach (Interop.TLI.TypeInfo typeInfo in libInfo.TypeInfos)
                    {
                        // Type names that start with "_" or contain "__v" are left out. The method
                        // list and generation apply the same filter when they search by name.
                        if (!typeInfo.Name.StartsWith("_") && (typeInfo.Name.IndexOf("__v") < 0))
                        {
                            this.cmbClass.Items.Add(typeInfo.Name);
                            this.classTypes.Add(typeInfo.Name, typeInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the ProgID from the library and the chosen class, and clears the method. The
        /// method list belongs to the old class, so it is refilled on the next drop-down.
        /// </summary>
        private void cmbClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.txtProgID.Text = this.TypeLibName + "." + this.cmbClass.Text.Trim();
            this.sProgID = this.txtProgID.Text.Trim();
            this.ClassName = this.cmbClass.Text.Trim();
            this.cmbMethod.Items.Clear();
            this.cmbMethod.Text = "";
        }

        /// <summary>
        /// Finds the class from the cache when possible, or else reads the file again and searches
        /// for the typed name. Any exception from the interop appears as a message box instead of
        /// leaving the handler.
        /// </summary>
        private void cmbMethod_DropDown(object sender, EventArgs e)
        {
            try
            {
                Interop.TLI.TypeInfo classInfo = null;
                string key = this.cmbClass.Text.Trim();
                if (this.classTypes.ContainsKey(key))
                {
                    this.bSucceed = false;
                    // The as cast yields null if the cached value is not a TypeInfo.
                    classInfo = this.classTypes[key] as Interop.TLI.TypeInfo;
                }
                else
                {
                    string filePath = COMForOldAPICommon.FilePathFormatter.GetFilePath(this.txtAsmPath.Text.Trim());
                    if (!System.IO.File.Exists(filePath))
                    {
                        MessageBox.Show(string.Format("文件{0}不存在", filePath));
                        return;
                    }
                    this.bSucceed = false;
                    Interop.TLI.TLIApplication application = new Interop.TLI.TLIApplication();
                    Interop.TLI.TypeLibInfo libInfo = application.TypeLibInfoFromFile(filePath);
                    this.TypeLibName = libInfo.Name;
                    foreach (Interop.TLI.TypeInfo typeInfo in libInfo.TypeInfos)
                    {
                        if (!typeInfo.Name.StartsWith("_") && (typeInfo.Name.IndexOf("__v") < 0))
                        {
                            if (typeInfo.Name == key)
                            {
                                classInfo = typeInfo;
                                break;
                            }
                        }
                    }
                    if (classInfo == null)
                    {
                        MessageBox.Show(string.Format("不存在类{0}", key));
                        return;
                    }
                }
                this.cmbMethod.Items.Clear();
                this.methodInfos.Clear();
                Interop.TLI.InterfaceInfo interfaceInfo = classInfo.DefaultInterface;
                foreach (Interop.TLI.MemberInfo member in interfaceInfo.Members)
                {
                    // Only callable functions are listed. Properties and the IUnknown and
                    // IDispatch plumbing methods (QueryInterface, AddRef, Release,
                    // GetTypeInfoCount, GetTypeInfo, GetIDsOfNames, Invoke) are skipped.
                    if (((member.InvokeKind == Interop.TLI.InvokeKinds.INVOKE_FUNC) && (member.Name != "QueryInterface")) && (((member.Name != "AddRef") && (member.Name != "Release")) && ((member.Name != "GetTypeInfoCount") && (member.Name != "GetTypeInfo"))))
                    {
                        if ((member.Name != "GetIDsOfNames") && (member.Name != "Invoke"))
                        {
                            // The list stores ComMethodInfo objects, not strings, so
                            // ConstructESBSDL can take MemberInfo straight from SelectedItem
                            // without searching again.
                            ComMethodInfo item = new ComMethodInfo();
                            item.MethodName = member.Name;
                            item.MemberInfo = member;
                            this.cmbMethod.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Builds ESBSDL for the chosen class and method. It first checks that the class and method
        /// text are filled in. It then resolves the class from the cache or from the DLL, resolves
        /// the method, and writes one parameter element per argument plus one for the return value.
        /// </summary>
        private void ConstructESBSDL()
        {
            string filePath;
            if (this.cmbClass.Text.Trim() == "")
            {
                MessageBox.Show("类不能为空.");
            }
            else if (this.cmbMethod.Text.Trim() == "")
            {
                MessageBox.Show("方法不能为空.");
            }
            else
            {
                Interop.TLI.TypeInfo classInfo = null;
                string key = this.cmbClass.Text.Trim();
                this.ClassName = key;
                if (this.classTypes.ContainsKey(key))
                {
                    // On the cached path sProgID is not changed here. It was already set when the
                    // class was selected.
                    classInfo = this.classTypes[key] as Interop.TLI.TypeInfo;
                }
                else if (this.txtAsmPath.Text.Trim() != "")
                {
                    filePath = COMForOldAPICommon.FilePathFormatter.GetFilePath(this.txtAsmPath.Text.Trim());
                    if (!System.IO.File.Exists(filePath))
                    {
                        MessageBox.Show(string.Format("文件{0}不存在", filePath));
                        return;
                    }
                    Interop.TLI.TLIApplication application = new Interop.TLI.TLIApplication();
                    Interop.TLI.TypeLibInfo libInfo = application.TypeLibInfoFromFile(filePath);
                    this.TypeLibName = libInfo.Name;
                    foreach (Interop.TLI.TypeInfo typeInfo in libInfo.TypeInfos)
                    {
                        if (!typeInfo.Name.StartsWith("_") && (typeInfo.Name.IndexOf("__v") < 0))
                        {
                            if (typeInfo.Name == key)
                            {
                                classInfo = typeInfo;
                                // sProgID is set only on this path, so a class typed by hand still
                                // gets a ProgID before OK checks it.
                                this.sProgID = this.TypeLibName + "." + key;
                                break;
                            }
                        }
                    }
                    if (classInfo == null)
                    {
                        MessageBox.Show(string.Format("不存在类{0}", key));
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("DLL路径不能为空");
                    return;
                }
                // Saved so that a failure partway through does not leave a half-built string in
                // ESBSDL.
                string sOldESBSDL = this.ESBSDL;
                try
                {
                    Interop.TLI.MemberInfo method = null;
                    // A selected item means the user picked from the drop-down. Otherwise the name
                    // was typed or restored, so it is matched by name against the default
                    // interface, with the same exclusions used for the list.
                    if (this.cmbMethod.SelectedItem != null)
                    {
                        ComMethodInfo selectedItem = this.cmbMethod.SelectedItem as ComMethodInfo;
                        method = selectedItem.MemberInfo;
                    }
                    else
                    {
                        string sMethodName = this.cmbMethod.Text.Trim();
                        Interop.TLI.InterfaceInfo interfaceInfo = classInfo.DefaultInterface;
                        foreach (Interop.TLI.MemberInfo member in interfaceInfo.Members)
                        {
                            if ((((member.InvokeKind == Interop.TLI.InvokeKinds.INVOKE_FUNC) && (member.Name != "QueryInterface")) && (((member.Name != "AddRef") && (member.Name != "Release")) && ((member.Name != "GetTypeInfoCount") && (member.Name != "GetTypeInfo")))) && (((member.Name != "GetIDsOfNames") && (member.Name != "Invoke")) && (member.Name == sMethodName)))
                            {
                                method = member;
                                this.MethodName = sMethodName;
                                break;
                            }
                        }
                        if (method == null)
                        {
                            MessageBox.Show(string.Format("类{0}不存在方法{1}", key, sMethodName));
                            return;
                        }
                    }
                    // The string is built by concatenation. The XML stays open until the closing
                    // tags are added after the return value.
                    this.ESBSDL = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><serviceInterface><operation name=\"" + method.Name + "\" ><parameters>";
                    // Parameters are numbered from 0 in the order the type library declares them.
                    int index = 0;
                    foreach (Interop.TLI.ParameterInfo paramInfo in method.Parameters)
                    {
                        string sDirection = "in";
                        string sByRef = "false";
                        string sOptional = "false";
                        if (paramInfo.Optional)
                        {
                            sOptional = "true";
                        }
                        // Only an exact FIN|FOUT flag value counts as inout. Every other flag
                        // combination, including out-only, is written as "in".
                        if (paramInfo.Flags == (Interop.TLI.ParamFlags.PARAMFLAG_FIN | Interop.TLI.ParamFlags.PARAMFLAG_FOUT))
                        {
                            sDirection = "inout";
                            string sType = "";
                            try
                            {
                                // For inout parameters a conversion failure does not stop
                                // generation. The parameter is written with type "Unknown" and
                                // byRef "true".
                                sType = ComTypeConvertUtility.GetManagedParameter(this.TypeLibName, paramInfo.VarTypeInfo, ref sByRef);
                            }
                            catch
                            {
                                sByRef = "true";
                                sType = "Unknown";
                            }
                            this.ESBSDL = this.ESBSDL + "<parameter index=\"" + index.ToString() + "\" name=\"" + paramInfo.Name + "\" type=\"" + sType + "\" direction=\"" + sDirection + "\" optional=\"" + sOptional + "\" byRef=\"" + sByRef + "\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />";
                        }
                        else
                        {
                            // No catch here: a conversion failure on an ordinary parameter or on
                            // the return type reaches the outer catch, which restores the
                            // description that stood before generation.
                            string sType = ComTypeConvertUtility.GetManagedParameter(this.TypeLibName, paramInfo.VarTypeInfo, ref sByRef);
                            // Here byRef is always written as "false", whatever the converter puts
                            // in sByRef. For Add(a, [in,out] b), a becomes index 0 "in" with byRef
                            // false, and b becomes index 1 "inout".
                            this.ESBSDL = this.ESBSDL + "<parameter index=\"" + index.ToString() + "\" name=\"" + paramInfo.Name + "\" type=\"" + sType + "\" direction=\"" + sDirection + "\" optional=\"" + sOptional + "\" byRef=\"false\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />";
                        }
                        index++;
                    }
                    string sRetByRef = "false";
                    // The return value gets its own byRef from the converter. Its element comes
                    // last and has no index or name.
                    string sRetType = ComTypeConvertUtility.GetManagedParameter(this.TypeLibName, method.ReturnType, ref sRetByRef);
                    this.ESBSDL = this.ESBSDL + "<parameter type=\"" + sRetType + "\" direction=\"retval\" byRef=\"" + sRetByRef + "\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />";
                    this.ESBSDL = this.ESBSDL + "</parameters></operation></serviceInterface>";
                    MessageBox.Show("自动生成成功.");
                }
                catch (Exception exception)
                {
                    this.ESBSDL = sOldESBSDL;
                    MessageBox.Show(exception.Message);
                }
            }
        }

        /// <summary>
        /// Copies the public fields into the controls. The class text comes from ClassName, or else
        /// from the last dot segment of sProgID: "Calc.Adder" gives "Adder". A ProgID without a dot
        /// leaves the class text as it is.
        /// </summary>
        private void COMForOldAPIConfiguration_Load(object sender, EventArgs e)
        {
            this.txtProgID.Text = this.sProgID;
            this.txtAsmPath.Text = this.AssemblyPath;
            this.txtAdapterProgID.Text = this.sAdapterProgID;
            this.cmbClass.Items.Clear();
            if (string.IsNullOrEmpty(this.ClassName))
            {
                if (string.IsNullOrEmpty(this.sProgID))
                {
                    this.cmbClass.Text = "";
                }
                else
                {
                    string[] split = this.sProgID.Split(new char[] { '.' });
                    if (split.Length > 1)
                    {
                        this.cmbClass.Text = split[split.Length - 1];
                    }
                }
            }
            else
            {
                this.cmbClass.Text = this.ClassName;
            }
            // The lists start empty, so they load on the first drop-down. Until then the typed
            // method name is resolved by name during generation.
            this.cmbMethod.Items.Clear();
            this.cmbMethod.Text = this.MethodName;
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose(true). A finalizer call skips it and
        /// goes straight to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires the event handlers. butCancel has
        /// DialogResult.Cancel and no handler, so it closes the modal dialog with bSucceed
        /// unchanged. butOk has no DialogResult and closes through Close in its handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.cmbClass = new System.Windows.Forms.ComboBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.butAsmPath = new System.Windows.Forms.Button();
            this.txtAsmPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbMethod = new System.Windows.Forms.ComboBox();
            this.butEdit = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.butView = new System.Windows.Forms.Button();
            this.butAutoGenerate = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtProgID = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.butAdaCtxEdit = new System.Windows.Forms.Button();
            this.txtAdapterProgID = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            base.SuspendLayout();
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(0x1a2, 0x1b6);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(0x39, 0x19);
            this.butCancel.TabIndex = 14;
            this.butCancel.Text = "取消";
            this.butOk.Location = new System.Drawing.Point(0x14b, 0x1b6);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(0x3a, 0x19);
            this.butOk.TabIndex = 13;
            this.butOk.Text = "确定";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            this.cmbClass.DropDownWidth = 0x174;
            this.cmbClass.Location = new System.Drawing.Point(0x75, 100);
            this.cmbClass.Name = "cmbClass";
            this.cmbClass.Size = new System.Drawing.Size(0x147, 20);
            this.cmbClass.TabIndex = 12;
            this.cmbClass.SelectedIndexChanged += new System.EventHandler(this.cmbClass_SelectedIndexChanged);
            this.cmbClass.DropDown += new System.EventHandler(this.cmbClass_DropDown);
            this.butAsmPath.Location = new System.Drawing.Point(0x19b, 65);
            this.butAsmPath.Name = "butAsmPath";
            this.butAsmPath.Size = new System.Drawing.Size(0x21, 0x15);
            this.butAsmPath.TabIndex = 11;
            this.butAsmPath.Text = "...";
            this.butAsmPath.Click += new System.EventHandler(this.butAsmPath_Click);
            this.txtAsmPath.Location = new System.Drawing.Point(0x75, 65);
            this.txtAsmPath.Name = "txtAsmPath";
            this.txtAsmPath.Size = new System.Drawing.Size(0x126, 0x15);
            this.txtAsmPath.TabIndex = 10;
            this.label2.Location = new System.Drawing.Point(12, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x69, 0x19);
            this.label2.TabIndex = 9;
            this.label2.Text = "DLL路径:";
            this.label1.Location = new System.Drawing.Point(12, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x39, 0x11);
            this.label1.TabIndex = 8;
            this.label1.Text = "类名称:";
            this.label3.Location = new System.Drawing.Point(12, 140);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x4c, 0x19);
            this.label3.TabIndex = 15;
            this.label3.Text = "方法:";
            this.cmbMethod.Location = new System.Drawing.Point(0x75, 140);
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.Size = new System.Drawing.Size(0x147, 20);
            this.cmbMethod.TabIndex = 0x10;
            this.cmbMethod.DropDown += new System.EventHandler(this.cmbMethod_DropDown);
            this.butEdit.Location = new System.Drawing.Point(0x10c, 0x1b);
            this.butEdit.Name = "butEdit";
            this.butEdit.Size = new System.Drawing.Size(0x3a, 0x19);
            this.butEdit.TabIndex = 0x12;
            this.butEdit.Text = "编辑";
            this.butEdit.Click += new System.EventHandler(this.butEdit_Click);
            this.groupBox1.Controls.Add(this.butView);
            this.groupBox1.Controls.Add(this.butAutoGenerate);
            this.groupBox1.Controls.Add(this.butEdit);
            this.groupBox1.Location = new System.Drawing.Point(0x10, 0xa8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(0x1b0, 0x45);
            this.groupBox1.TabIndex = 0x13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "方法定义";
            this.butView.Location = new System.Drawing.Point(0x15f, 0x1b);
            this.butView.Name = "butView";
            this.butView.Size = new System.Drawing.Size(0x3d, 0x19);
            this.butView.TabIndex = 0x13;
            this.butView.Text = "查看";
            this.butView.UseVisualStyleBackColor = true;
            this.butView.Click += new System.EventHandler(this.butView_Click);
            this.butAutoGenerate.Location = new System.Drawing.Point(0xa8, 0x1b);
            this.butAutoGenerate.Name = "butAutoGenerate";
            this.butAutoGenerate.Size = new System.Drawing.Size(0x4c, 0x19);
            this.butAutoGenerate.TabIndex = 0;
            this.butAutoGenerate.Text = "自动生成";
            this.butAutoGenerate.Click += new System.EventHandler(this.butAutoGenerate_Click);
            this.label4.Location = new System.Drawing.Point(14, 0x1c);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0x57, 0x19);
            this.label4.TabIndex = 9;
            this.label4.Text = "ProgID:";
            this.txtProgID.Location = new System.Drawing.Point(0x75, 0x19);
            this.txtProgID.Name = "txtProgID";
            this.txtProgID.ReadOnly = true;
            this.txtProgID.Size = new System.Drawing.Size(0x145, 0x15);
            this.txtProgID.TabIndex = 20;
            this.groupBox2.Controls.Add(this.cmbMethod);
            this.groupBox2.Controls.Add(this.txtProgID);
            this.groupBox2.Controls.Add(this.groupBox1);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtAsmPath);
            this.groupBox2.Controls.Add(this.butAsmPath);
            this.groupBox2.Controls.Add(this.cmbClass);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(0x1d0, 0xfb);
            this.groupBox2.TabIndex = 0x15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "API注册";
            this.groupBox3.Controls.Add(this.groupBox4);
            this.groupBox3.Controls.Add(this.txtAdapterProgID);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Location = new System.Drawing.Point(12, 0x117);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(0x1cf, 0x92);
            this.groupBox3.TabIndex = 0x16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "API适配器注册";
            this.groupBox4.Controls.Add(this.butAdaCtxEdit);
            this.groupBox4.Location = new System.Drawing.Point(15, 0x42);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(0x1b1, 0x42);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "适配器上下文定义";
            this.butAdaCtxEdit.Location = new System.Drawing.Point(0x160, 30);
            this.butAdaCtxEdit.Name = "butAdaCtxEdit";
            this.butAdaCtxEdit.Size = new System.Drawing.Size(0x3d, 0x17);
            this.butAdaCtxEdit.TabIndex = 0;
            this.butAdaCtxEdit.Text = "编辑";
            this.butAdaCtxEdit.UseVisualStyleBackColor = true;
            this.butAdaCtxEdit.Click += new System.EventHandler(this.butAdaCtxEdit_Click);
            this.txtAdapterProgID.Location = new System.Drawing.Point(0x75, 0x20);
            this.txtAdapterProgID.Name = "txtAdapterProgID";
            this.txtAdapterProgID.Size = new System.Drawing.Size(0x145, 0x15);
            this.txtAdapterProgID.TabIndex = 1;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 0x23);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0x53, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "适配器ProgID:";
            base.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            base.ClientSize = new System.Drawing.Size(0x1e7, 0x1db);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.butOk);
            base.Controls.Add(this.butCancel);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "COMForOldAPIConfiguration";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "COMForOldAPI配置器";
            base.Load += new System.EventHandler(this.COMForOldAPIConfiguration_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Returns true when ESBSDL is empty, when it has no /serviceInterface/operation node, or
        /// when the name was rewritten. It returns false only when parsing or the rewrite throws.
        /// </summary>
        private bool ModifyMethodName()
        {
            if ((this.ESBSDL != null) && (this.ESBSDL.Length > 0))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(this.ESBSDL);
                    XmlNode node = document.DocumentElement.SelectSingleNode("/serviceInterface/operation");
                    if (node != null)
                    {
                        // If the operation element has no name attribute, the indexer returns
                        // null. The resulting exception is caught, and the method returns false.
                        node.Attributes["name"].Value = this.MethodName;
                        // OuterXml serializes the whole document again, so ESBSDL is replaced by
                        // the reserialized text, not just edited in place.
                        this.ESBSDL = document.OuterXml;
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The context is copied back whatever way the editor closes, so any value the editor holds
        /// on closing becomes the new APIAdapterContext.
        /// </summary>
        private void butAdaCtxEdit_Click(object sender, EventArgs e)
        {
            APIAdaCtxEdit edit = new APIAdaCtxEdit();
            edit.APIAdapterContext = this.APIAdapterContext;
            edit.ShowDialog();
            this.APIAdapterContext = edit.APIAdapterContext;
        }
    }
}
