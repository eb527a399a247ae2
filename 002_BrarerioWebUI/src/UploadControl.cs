/*
 * Renders a table for picking several files and, in PreRender, wires it to a client-side
 * FileUpload object from the embedded fileupload.js. OnPreRender switches the form to
 * multipart/form-data, links the script and stylesheet, and registers a startup script. That
 * script creates the object under ClientInstanceName with the file limit, allowed extensions and
 * alert and list callbacks. The script and Render share element ids built from ClientID plus the
 * suffixes File, FileList, Btndel, Limit and Ext, so the two must change together. The Limit and
 * Ext hints are rendered and filled under the same conditions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Brarerio.Web.UI
{
    [ToolboxData("<{0}:UploadControl runat=\"server\"></{0}:UploadControl>")]
    public class UploadControl : Control
    {
        /// <summary>
        /// 最大上传文件数 默认为0 不限制
        /// </summary>
        [Description("最多上传文件数 0表述无限制"), Category("Behavior"), DefaultValue(0)]
        public int MaxFileNumbers
        {
            get
            {
                // Non-numeric and negative values read back as 0, meaning no limit; OnPreRender
                // then passes 9999 to the script.
                object o = this.ViewState["_MaxFileNumbers.Brarerio.Web.UI.UploadControl"];

                int value = 0;
                if (o == null)
                {
                    return value;
                }
                else
                {
                    Int32.TryParse(o.ToString(), out value);
                    if (value < 0) 
                    {
                        value = 0;
                    }
                    return value;
                }
            }
            set
            {
                this.ViewState["_MaxFileNumbers.Brarerio.Web.UI.UploadControl"] = value;
            }
        }

        /// <summary>
        /// 允许上传的扩展名
        /// </summary>
        [Description("允许上传的扩展名，用逗号隔开，所有文件请用 * "), Category("Behavior"), DefaultValue("*")]
        public string AllowExtensions
        {
            get
            {
                // Null or empty reads as *, which allows every extension.
                string s = (string) this.ViewState["_AllowExtensions.Brarerio.Web.UI.UploadControl"];

                if (string.IsNullOrEmpty(s))
                {
                    return "*";
                }
                else
                {
                    return s;
                }
            }
            set
            {
                this.ViewState["_AllowExtensions.Brarerio.Web.UI.UploadControl"] = value;
            }
        }

        /// <summary>
        /// 客户端名称
        /// </summary>
        [Description("客户端名称 默认为ID")]
        public string ClientInstanceName
        {
            get
            {
                string s = (string) this.ViewState["_ClientInstanceName.Brarerio.Web.UI.UploadControl"];

                if (string.IsNullOrEmpty(s))
                {
                    // Falls back to ClientID; the value becomes a JavaScript variable name in the
                    // startup script, so it has to be a valid identifier.
                    return ClientID;
                }
                else
                {
                    return s;
                }
            }
            set
            {
                this.ViewState["_ClientInstanceName.Brarerio.Web.UI.UploadControl"] = value; 
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Removing first replaces any existing enctype instead of adding a second one; file
            // inputs only post their content with multipart encoding.
            this.Page.Form.Attributes.Remove("enctype");
            this.Page.Form.Attributes.Add("enctype", "multipart/form-data");
            //添加脚本
            if (!this.Page.ClientScript.IsClientScriptIncludeRegistered("UploadControlJS"))
            {
                // Fixed keys mean several upload controls on one page share one script include and
                // one stylesheet link.
                this.Page.ClientScript.RegisterClientScriptInclude("UploadControlJS", Page.ClientScript.GetWebResourceUrl(this.GetType(), "Brarerio.Web.UI.js.fileupload.js"));
            }

            //添加样式
            string CssString = "<link href='" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "Brarerio.Web.UI.css.fileupload.css") + "' rel='stylesheet' type='text/css' />";
            string controlid = "UploadControlCSS";
            // The header check by id UploadControlCSS prevents duplicate stylesheet links.
            if (this.Page.Header.FindControl(controlid) == null)
            {
                System.Web.UI.WebControls.Literal csscontrol = new System.Web.UI.WebControls.Literal();
                csscontrol.ID = controlid;
                csscontrol.Text = CssString;
                this.Parent.Page.Header.Controls.Add(csscontrol);
            }

            // Builds the startup script: a var named ClientInstanceName holding new
            // FileUpload(form client id, ClientID + "File", options).
            System.Text.StringBuilder sd = new System.Text.StringBuilder();
            sd.AppendLine();
            sd.Append("var ");
            sd.Append(this.ClientInstanceName);
            sd.Append("= new FileUpload(\"");
            sd.Append(this.Page.Form.ClientID);
            sd.Append("\", \"");
            sd.Append(this.ClientID);
            sd.Append("File\", { Limit:");

            // 0 means no limit, sent to the script as a limit of 9999 files.
            if (this.MaxFileNumbers == 0)
            {
                sd.Append("9999");
            }
            else
            {
                sd.Append(this.MaxFileNumbers.ToString());
            }

            sd.Append(", ");

            // The ExtIn array is sent only when extensions are restricted.
            if (!IsAllowAll())
            {
                sd.Append(" ExtIn:[");

                string exts = this.AllowExtensions;

                if (!string.IsNullOrEmpty(exts))
                {
                    System.Text.StringBuilder sd2 = new System.Text.StringBuilder();

                    // Entries are split on commas and quoted as they are, without trimming, so
                    // jpg,png becomes ["jpg","png"]; Substring(1) then drops the leading comma.
                    string[] extensions = exts.Split(',');

                    foreach (var extension in extensions)
                    {
                        sd2.Append(",");
                        sd2.Append("\"");
                        sd2.Append(extension);
                        sd2.Append("\"");
                    }
                    sd.Append(sd2.ToString().Substring(1));
                }
                sd.AppendLine("],");
            }

            sd.Append("FileName: \"");
            sd.Append(this.ClientID);
            sd.AppendLine("mf\",");
            sd.AppendLine("onIniFile: function(file){ file.value ? file.style.display = \"none\" : this.Folder.removeChild(file); },");
            sd.AppendLine("onEmpty: function(){ alert(\"请选择一个文件\"); },");
            sd.AppendLine("onLimite: function(){ alert(\"最多只能同时上传\" + this.Limit + \"个文件\"); },");
            sd.AppendLine("onSame: function(){ alert(\"已经有相同文件\"); },");
            sd.AppendLine("onNotExtIn: function(){ alert(\"只允许上传\" + this.ExtIn.join(\"，\") + \"文件\"); },");
            sd.AppendLine("onExtOut: function(){ alert(\"禁止上传\" + this.ExtOut.join(\"，\") + \"文件\"); },");
            sd.AppendLine("onFail: function(file){ this.Folder.removeChild(file); },");
            // onIni rebuilds the list: one row per chosen file with a cancel link that deletes it,
            // or a gray placeholder row when empty, written into the FileList tbody; Btndel is
            // disabled while no files are chosen.
            sd.Append("onIni: function(){ ");
            sd.Append(@"
        var arrRows = [];
		if(this.Files.length){
			var oThis = this;
			Each(this.Files, function(o){
				var a = document.createElement(""a""); a.innerHTML = ""取消""; a.href = ""javascript:void(0);"";
				a.onclick = function(){ oThis.Delete(o); return false; };
				arrRows.push([o.value, a]);
			});
		} else { arrRows.push([""<font color='gray'>没有添加文件</font>"", ""&nbsp;""]); }
		AddList(arrRows,""");

            sd.Append(this.ClientID);
            sd.Append("FileList\");");
            sd.Append(" hgetid(\"");
            sd.Append(ClientID);
            sd.Append("Btndel\").disabled = this.Files.length <= 0;}});");

            // Fills the Limit element, which Render emits only when MaxFileNumbers > 0.
            if (MaxFileNumbers > 0)
            {
                sd.Append("hgetid(\"");
                sd.Append(this.ClientID);
                sd.Append("Limit\").innerHTML = ");
                sd.Append(this.ClientInstanceName);
                sd.Append(".Limit;");
            }

            // Fills the Ext element with the allowed extensions; Render emits it only when not
            // everything is allowed.
            if (!IsAllowAll())
            {
                sd.Append("hgetid(\"");
                sd.Append(this.ClientID);
                sd.Append("Ext\").innerHTML = ");
                sd.Append(this.ClientInstanceName);
                sd.Append(".ExtIn.join(\"，\");");
            }

            // The cancel-all button clears the client-side list.
            sd.Append("hgetid(\"");
            sd.Append(this.ClientID);
            sd.Append("Btndel\").onclick = function(){ ");
            sd.Append(this.ClientInstanceName);
            sd.AppendLine(".Clear(); }");

            //加载方法
            if (!this.Page.ClientScript.IsStartupScriptRegistered("UploadControlStartscript" + this.ClientID))
            {
                this.Page.ClientScript.RegisterStartupScript(typeof(string), "UploadControlStartscript" + this.ClientID, sd.ToString(), true);
            }

            base.OnPreRender(e);
        }
        /// <summary>
        /// Any * anywhere in the list, e.g. jpg,*, allows every extension.
        /// </summary>
        private bool IsAllowAll() {
            return this.AllowExtensions.IndexOf("*") >= 0;
        }
        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Page != null)
            {
                // Throws unless the control sits inside a server-side form, which the multipart
                // upload needs.
                Page.VerifyRenderingInServerForm(this);
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<table border=\"0\" cellspacing=\"1\" class=\"fu_list\" id=\"");
            sb.Append(this.ClientID);
            sb.Append("\">");
            sb.Append("<tbody><tr>");
            sb.Append("<td align=\"right\" width=\"15%\" style=\"line-height:35px;\">添加文件：</td>");
            sb.Append("<td><a href=\"javascript:void(0);\" class=\"files\" id=\"");
            sb.Append(this.ClientID);
            sb.Append("File\"></a> <img id=\"");
            sb.Append(this.ClientID);
            sb.Append("Process\" style=\"display:none;\" src=\"img/loading.gif\" /></td>");
            sb.Append("<td align=\"center\"><input type=\"button\" value=\"全部取消\" id=\"");
            sb.Append(this.ClientID);
            // Starts disabled until onIni finds files.
            sb.Append("Btndel\" disabled=\"disabled\" /></td>");
            sb.Append("</tr>");
            sb.Append("<tr>");
            sb.Append("<td colspan=\"3\">");
            sb.Append("<table border=\"0\" cellspacing=\"0\">");
            sb.Append("<thead>");
            sb.Append("<tr>");
            sb.Append("<td>文件路径</td>");
            sb.Append("<td width=\"100\"></td>");
            sb.Append("</tr>");
            sb.Append("</thead>");
            sb.Append("<tbody id=\"");
            sb.Append(this.ClientID);
            // Empty tbody that AddList fills from onIni.
            sb.Append("FileList\"></tbody>");
            sb.Append("</table>");
            sb.Append("</td>");
            sb.Append("</tr>");
            // The hint row appears only when there is a limit or an extension restriction; its b
            // elements are filled by the startup script.
            if (MaxFileNumbers > 0 || !IsAllowAll())
            {
                sb.Append("<tr><td colspan=\"3\" style=\"color:gray\">温馨提示：");
                if (MaxFileNumbers > 0)
                {
                    sb.Append("最多可同时上传 <b id=\"");
                    sb.Append(this.ClientID);
                    sb.Append("Limit\"></b> 个文件，");
                }
                if (!IsAllowAll())
                {
                    sb.Append("只允许上传 <b id=\"");
                    sb.Append(this.ClientID);                    
                    sb.Append("Ext\"></b> 文件。");
                }
                sb.Append("</td></tr>");
            }
            sb.Append("</tbody>");
            sb.Append("</table>");

            writer.Write(sb.ToString());
        }
    }
}
