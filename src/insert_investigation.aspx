<%@ Page Language="C#" AutoEventWireup="true" CodeFile="insert_investigation.aspx.cs" Inherits="Insert_investigation" %>
<%@ Register Src="header_admin.ascx" TagName="header_admin" TagPrefix="uc1" %>
<%@ Register Src="sidemenu_admin.ascx" TagName="sidemenu_admin" TagPrefix="uc1" %>
<%@ Register Src="footer.ascx" TagName="footer" TagPrefix="uc1" %>
<html>
<head><title>Insert Investigation</title></head>
<body>
<form id="form1" runat="server">
<uc1:header_admin ID="Header_admin1" runat="server" />
<uc1:sidemenu_admin ID="sidemenu_admin" runat="server" />
<table>
    <tr>
        <td>Department</td>
        <td id="td_text3" runat="server"><asp:TextBox ID="TextBox3" runat="server" /></td>
        <td>
            <asp:DropDownList ID="DropDownList1" runat="server" DataTextField="deptname" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" />
            <asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">New Department</asp:LinkButton>
            <asp:LinkButton ID="LinkButton2" runat="server" OnClick="LinkButton2_Click1">New Investigation</asp:LinkButton>
            <asp:LinkButton ID="LinkButton4" runat="server" OnClick="LinkButton4_Click">Back</asp:LinkButton>
            <asp:LinkButton ID="LinkButton3" runat="server" OnClick="LinkButton3_Click">More</asp:LinkButton>
        </td>
    </tr>
    <tr>
        <td>Existing Department</td>
        <td colspan="2"><asp:DropDownList ID="DropDownList3" runat="server" DataTextField="invst_dept" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged" /></td>
    </tr>
    <tr id="tr_exist" runat="server"><td colspan="3">This investigation already exists.</td></tr>
</table>
<table id="tbl_new" runat="server">
    <tr>
        <td>Investigation</td>
        <td>
            <asp:DropDownList ID="DropDownList2" runat="server" DataTextField="invest_name" AutoPostBack="true" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged" />
            <asp:TextBox ID="TextBox1" runat="server" />
            <asp:Label ID="Label2" runat="server" />
        </td>
    </tr>
    <tr><td>Price</td><td><asp:TextBox ID="TextBox2" runat="server" /></td></tr>
    <tr><td colspan="2"><asp:ImageButton ID="ImageButton1" runat="server" AlternateText="Save" OnClick="ImageButton1_Click" /></td></tr>
</table>
<asp:Label ID="Label1" runat="server" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand">
    <Columns>
        <asp:BoundField DataField="deptname" HeaderText="Department" />
        <asp:BoundField DataField="investigate_name" HeaderText="Investigation" />
        <asp:BoundField DataField="price" HeaderText="Price" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="LinkButton5" runat="server" CommandName="update1">Edit Price</asp:LinkButton></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<table id="tbl_update" runat="server">
    <tr><td>Department</td><td><asp:Label ID="Label3" runat="server" /></td></tr>
    <tr><td>Investigation</td><td><asp:Label ID="Label4" runat="server" /></td></tr>
    <tr><td>Price</td><td><asp:TextBox ID="TextBox4" runat="server" /></td></tr>
    <tr><td colspan="2">
        <asp:ImageButton ID="ImageButton2" runat="server" AlternateText="Update" OnClick="ImageButton2_Click" />
        <asp:ImageButton ID="ImageButton3" runat="server" AlternateText="Cancel" OnClick="ImageButton3_Click" />
    </td></tr>
</table>
<uc1:footer ID="Footer1" runat="server" />
</form>
</body>
</html>
