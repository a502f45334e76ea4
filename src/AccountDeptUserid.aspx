<%-- Sign-in stand-in (not the program's sign-in): lists the hospitals of the administrator table and
     signs in as the one picked, by setting Session["hid"]; then goes on to insert_investigation.aspx. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Data.SqlClient" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        DataSet ds = new DataSet();
        new SqlDataAdapter("select hid from administrator order by hid", common.connect()).Fill(ds);
        DropDownList1.DataSource = ds;
        DropDownList1.DataBind();
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        Session["hid"] = DropDownList1.SelectedValue;
        Response.Redirect("insert_investigation.aspx");
    }
</script>
<html>
<head><title>Sign in</title></head>
<body>
<form id="form1" runat="server">
    Hospital <asp:DropDownList ID="DropDownList1" runat="server" DataTextField="hid" />
    <asp:Button ID="Button1" runat="server" Text="Sign in" OnClick="Button1_Click" />
</form>
</body>
</html>
