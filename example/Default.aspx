<%@ Page Language="C#" %>
<%@ Import Namespace="Mono.Data.Sqlite" %>
<%@ Import Namespace="Brarerio.Data" %>
<script runat="server">
    SqliteConnection connection;

    protected void Page_Init(object sender, EventArgs e)
    {
        // The example's own table of 25 items, made on the first request.
        System.IO.Directory.CreateDirectory(Server.MapPath("~/App_Data"));
        connection = new SqliteConnection("Data Source=" + Server.MapPath("~/App_Data/example.db"));
        connection.Open();
        SqliteCommand cmd = connection.CreateCommand();
        cmd.CommandText = "CREATE TABLE IF NOT EXISTS item (id INTEGER PRIMARY KEY, name TEXT)";
        cmd.ExecuteNonQuery();
        cmd.CommandText = "SELECT COUNT(*) FROM item";
        if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
        {
            cmd.CommandText = "INSERT INTO item (name) VALUES (@name)";
            for (int i = 1; i <= 25; i++)
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@name", "item" + i);
                cmd.ExecuteNonQuery();
            }
        }
        list.FromSection = new FromSection(connection, "item");
        repeater.FromSection = new FromSection(connection, "item");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            list.DataBind();
            repeater.DataBind();
        }
    }

    protected void Paged(object sender, EventArgs e)
    {
        ((Control)sender).DataBind();
    }

    protected void Submit_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < Request.Files.Count; i++)
        {
            if (Request.Files[i].ContentLength > 0)
            {
                files.Text += Server.HtmlEncode(System.IO.Path.GetFileName(Request.Files[i].FileName)) + " ";
            }
        }
        popup.Show();
    }

    protected void Page_Unload(object sender, EventArgs e)
    {
        connection.Dispose();
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Brarerio example</title>
</head>
<body>
    <form id="form1" runat="server">
        <brarerio:TabControl ID="tab" runat="server">
            <brarerio:TabItem runat="server" Text="第一页">第一页的内容</brarerio:TabItem>
            <brarerio:TabItem runat="server" Text="第二页">第二页的内容</brarerio:TabItem>
            <brarerio:TabItem runat="server" Text="第三页">第三页的内容</brarerio:TabItem>
        </brarerio:TabControl>

        <h3>AspNetPager</h3>
        <brarerio:AspNetPager ID="pager" runat="server" UrlPaging="true" RecordCount="200" PageIndexBox="TextBox" />

        <h3>PageDataList</h3>
        <brarerio:PageDataList ID="list" runat="server" PageSize="10" RepeatColumns="5" PageIndexBox="DropDownList" OnPageChanged="Paged">
            <ItemTemplate><%# Eval("name") %></ItemTemplate>
        </brarerio:PageDataList>

        <h3>PageRepeater</h3>
        <brarerio:PageRepeater ID="repeater" runat="server" PageSize="5" OnPageChanged="Paged">
            <ItemTemplate><span class="repeated"><%# Eval("name") %></span> </ItemTemplate>
        </brarerio:PageRepeater>

        <h3>MarqueeControl</h3>
        <brarerio:MarqueeControl ID="marquee" runat="server" Direction="Left" Width="300px" Height="24px">
            <nobr>欢迎使用 Brarerio 控件 —— 这一行文字在框中滚动。</nobr>
        </brarerio:MarqueeControl>

        <h3>MultipleFiles</h3>
        <brarerio:MultipleFiles ID="multiple" runat="server" FileNumbers="1" MaxFileNumbers="3" />

        <h3>UploadControl</h3>
        <brarerio:UploadControl ID="upload" runat="server" MaxFileNumbers="2" AllowExtensions="txt,jpg" />

        <brarerio:PopupControl ID="popup" runat="server" Title="提示信息" MessageText="已提交" ShowOkButton="true" Width="300px" />

        <p><asp:Button ID="send" runat="server" Text="提交" OnClick="Submit_Click" /></p>
        <p>上传的文件: <asp:Literal ID="files" runat="server" /></p>
    </form>
</body>
</html>
