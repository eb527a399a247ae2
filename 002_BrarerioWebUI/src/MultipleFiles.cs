/*
 * Renders one or more file-upload inputs inside a server form. When more than one file is allowed,
 * it also renders a client script that adds and removes extra inputs in the browser. FileNumbers
 * and MaxFileNumbers, kept in ViewState, drive both steps: OnPreRender switches the form to
 * multipart encoding and registers the script, and Render writes the matching markup. Every
 * element id, input name and script variable is prefixed with the control's ClientID. This keeps
 * the script's ids and the rendered ids in step, and gives each such control on a page its own
 * counters and functions. A MaxFileNumbers of 0 turns the control off entirely.
 */
using System;
using System.Web.UI;
using System.Text;

namespace Brarerio.Web.UI
{
    /// <summary>
    /// 一次上传多个文件
    /// </summary>
    [ToolboxData("<{0}:MultipleFiles runat=\"server\"></{0}:MultipleFiles>")]
    public class MultipleFiles : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// 默认上传文件数
        /// </summary>
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(1)]
        [System.ComponentModel.Description("默认上传文件数!")]
        public int FileNumbers
        {
            get
            {
                // A missing entry yields the default of 1; an unparsable entry leaves TryParse's
                // 0, which, like any value below 1, is raised to 1.
                object  o = ViewState["FileNumbers"];
                int i = 1;
                if (o == null)
                    return i;
                int.TryParse(o.ToString(), out i);
                if (i < 1) i = 1;
                return i;
            }
            set { ViewState["FileNumbers"] = value; }
        }

        /// <summary>
        /// 最多上传文件数
        /// </summary>
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(1)]
        [System.ComponentModel.Description("最多上传文件数!")]
        public int MaxFileNumbers
        {
            get
            {
                // Unlike FileNumbers, 0 survives here and is the value that switches the control
                // off: a missing entry gives 1, an unparsable one gives 0, and negatives become 0.
                object  o = ViewState["MaxFileNumbers"];
                int i = 1;
                if (o == null)
                    return i;
                int.TryParse(o.ToString(), out i);
                if (i < 0) i = 0;
                return i;
            }
            set { ViewState["MaxFileNumbers"] = value; }
        }

        /// <summary>
        /// OnPreRender
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // With uploads switched off, neither the form encoding nor the script is touched.
            if (this.MaxFileNumbers == 0)
            {
                base.OnPreRender(e);
                return;
            }

            // Files only reach the server when the form posts as multipart data; removing the
            // attribute first replaces whatever enctype the form already carried.
            Page.Form.Attributes.Remove("enctype");
            Page.Form.Attributes.Add("enctype", "multipart/form-data");

            // A single allowed file needs no add or cancel buttons, so the script is only built
            // when the maximum is above 1.
            if (this.MaxFileNumbers > 1)
            {
                StringBuilder js = new StringBuilder(256);
                js.AppendLine();
                int i = this.FileNumbers;
                int max = this.MaxFileNumbers;
                // The starting count is capped at the maximum, e.g. FileNumbers 5 with
                // MaxFileNumbers 3 starts both counters at 3.
                if (max > 0 && i > max)
                    i = max;
                if (i > 0)
                {
                    js.Append("var ");
                    js.Append(this.ClientID);
                    js.Append("filenumber = ");
                    js.Append(i.ToString());
                    js.Append(";");
                }
                else
                {
                    js.Append("var ");
                    js.Append(this.ClientID);
                    js.Append("filenumber = 1");
                }
                // totalnumber counts the inputs currently on the page and drops when one is
                // removed, while filenumber only grows and supplies the suffix for each new id.
                js.Append("var ");
                js.Append(this.ClientID);
                js.Append("totalnumber = ");
                js.Append(this.ClientID);
                js.Append("filenumber;");
                js.Append("var ");
                js.Append(this.ClientID);
                js.Append("maxfilenumber = ");
                if (this.MaxFileNumbers == 0)
                    js.Append("999");
                else
                    js.Append(MaxFileNumbers.ToString());
                js.Append(";");
                js.Append("var ");
                js.Append(this.ClientID);
                // The div whose id is the bare ClientID is written by Render, and the script is
                // registered as a startup script, so it runs after that div is in the page.
                js.Append("mf = document.getElementById(\"" + this.ClientID + "\");");

                // addFile refuses once totalnumber reaches maxfilenumber; e.g. with a maximum of 3
                // and 3 inputs present it shows the alert. Otherwise it bumps both counters and
                // appends an input, a cancel button and a br, all tagged with the new filenumber,
                // to the end of the div.
                js.Append("function ");
                js.Append(this.ClientID);
                js.Append("addFile(){if (");
                js.Append(this.ClientID);
                js.Append("maxfilenumber > 0){if (");
                js.Append(this.ClientID);
                js.Append("totalnumber >= ");
                js.Append(this.ClientID);
                js.Append("maxfilenumber) {alert(\"最多只能上传\" + ");
                js.Append(this.ClientID);
                js.Append("maxfilenumber.toString() + \"个文件!\"); return;}}");
                js.Append(this.ClientID);
                js.Append("filenumber = ");
                js.Append(this.ClientID);
                js.Append("filenumber + 1; ");
                js.Append(this.ClientID);
                js.Append("totalnumber = ");
                js.Append(this.ClientID);
                js.Append("totalnumber + 1; var str = \"<INPUT id=\\\"");
                js.Append(this.ClientID);
                js.Append("mf\" + ");
                js.Append(this.ClientID);
                js.Append("filenumber + \"\\\" type=\\\"file\\\" style=\\\"height: 20px\\\" name=\\\"");
                js.Append(this.ClientID);
                js.Append("mf\" + ");
                js.Append(this.ClientID);
                js.Append("filenumber + \"\\\"><input type=\\\"button\\\" id=\\\"");
                js.Append(this.ClientID);
                js.Append("delmf\" + ");
                js.Append(this.ClientID);
                js.Append("filenumber + \"\\\"  onclick=\\\"");
                js.Append(this.ClientID);
                js.Append("delFile('\" + ");
                js.Append(this.ClientID);
                js.Append("filenumber + \"');\\\"  value=\\\"取消\\\" style=\\\"height: 20px\\\"  /><br id=\\\"");
                js.Append(this.ClientID);
                js.Append("mfbr\" + ");
                js.Append(this.ClientID);
                js.Append("filenumber + \"\\\">\"; ");
                js.Append(this.ClientID);
                js.Append("mf.insertAdjacentHTML(\"beforeEnd\", str); }function ");
                js.Append(this.ClientID);
                // delFile removes the input, button and br carrying the given suffix and frees one
                // slot in totalnumber.
                js.Append("delFile(num) {  ");
                js.Append(this.ClientID);
                js.Append("mf.removeChild(document.getElementById(\"");
                js.Append(this.ClientID);
                js.Append("mf\" + num));");
                js.Append(this.ClientID);
                js.Append("mf.removeChild(document.getElementById(\"");
                js.Append(this.ClientID);
                js.Append("delmf\" + num)); ");
                js.Append(this.ClientID);
                js.Append("mf.removeChild(document.getElementById(\"");
                js.Append(this.ClientID);
                js.Append("mfbr\" + num));");
                js.Append(this.ClientID);
                js.Append("totalnumber = ");
                js.Append(this.ClientID);
                js.Append("totalnumber - 1;}");

                // The block is keyed by ClientID, so each control registers its own block once;
                // the final true wraps it in script tags.
                Page.ClientScript.RegisterStartupScript(typeof(string),
                    this.ClientID, js.ToString(), true);
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// 呈现控件
        /// </summary>
        /// <param name="writer">System.Web.UI.HtmlTextWriter。</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // A maximum of 0 renders nothing at all.
            if (this.MaxFileNumbers == 0)
                return;
            if (this.Page != null)
                this.Page.VerifyRenderingInServerForm(this);

            int i = this.FileNumbers;
            int max = this.MaxFileNumbers;
            if (max > 0 && i > max)
                i = max;
            // With exactly one file allowed, only a bare input named ClientID plus mf is written,
            // without the wrapping div or any buttons.
            if (max == 1)
            {
                writer.Write("<input id=\"" + this.ClientID + "mf\" type=\"file\" name=\""
                    + this.ClientID + "mf\" style=\"height: 20px\" />");
                return;
            }
            StringBuilder html = new StringBuilder(256);
            html.Append("<div id=\"");
            html.Append(this.ClientID);
            html.Append("\">");
            html.Append("<input id=\"");
            html.Append(this.ClientID);
            html.Append("mf\" type=\"file\" name=\"");
            html.Append(this.ClientID);
            html.Append("mf\" style=\"height: 20px\" />");
            html.Append("<input id=\"");
            html.Append(this.ClientID);
            html.Append("btnAdd\" type=\"button\" value=\"添加\" onclick=\"");
            html.Append(this.ClientID);
            html.Append("addFile();\" style=\"height: 20px\" /><br />");
            // The first input is always present, so n runs from 1 to i-1 to reach i inputs in
            // total; e.g. i = 3 yields mf, mf1 and mf2, the last two with cancel buttons that call
            // delFile with their own suffix.
            for (int n = 1; n < i; n++)
            {
                html.Append("<input id=\"" + this.ClientID + "mf" + n.ToString()
                    + "\" type=\"file\" name=\"" + this.ClientID + "mf"
                    + n.ToString() + "\" style=\"height: 20px\" />");
                html.Append("<input type=\"button\" id=\"" + this.ClientID + "delmf" + n.ToString() + "\"  onclick=\""
                    + this.ClientID + "delFile('" + n.ToString()
                    + "');\"  value=\"取消\" style=\"height: 20px\"  /><br id=\"" + this.ClientID + "mfbr"
                    + n.ToString() + "\">");
            }
            html.Append("</div>");
            writer.Write(html.ToString());
        }
    }
}
