<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Insert_investigation.2.aspx.cs" Inherits="Insert_investigation" %>
<html>
<head><title>Investigation Entries</title></head>
<body>
<form id="form1" runat="server">
<table>
    <tr>
        <td>New Department</td>
        <td id="td_text3" runat="server"><asp:TextBox ID="TextBox3" runat="server" /></td>
        <td><asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">Add Department</asp:LinkButton></td>
    </tr>
</table>
<table id="tbl_new" runat="server">
    <tr><td>Department</td><td><asp:DropDownList ID="DropDownList1" runat="server" DataTextField="deptname" /></td></tr>
    <tr><td>Investigation</td><td><asp:DropDownList ID="DropDownList2" runat="server" DataTextField="invest_name" AutoPostBack="true" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged" /></td></tr>
    <tr><td>Price</td><td><asp:TextBox ID="TextBox1" runat="server" /></td></tr>
    <tr><td colspan="2"><asp:ImageButton ID="ImageButton1" runat="server" AlternateText="Save" OnClick="ImageButton1_Click" /> <asp:Label ID="Label1" runat="server" /></td></tr>
</table>
<asp:LinkButton ID="LinkButton2" runat="server" OnClick="LinkButton2_Click1">View Saved Entries</asp:LinkButton>
<table>
    <tr id="tr_exist" runat="server" visible="false">
        <td>
            <asp:DropDownList ID="DropDownList3" runat="server" DataTextField="dept_disname" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged" />
            <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand">
                <Columns><asp:ButtonField CommandName="change" Text="Edit Price" /></Columns>
            </asp:GridView>
            <asp:LinkButton ID="LinkButton3" runat="server" OnClick="LinkButton3_Click">New Entry</asp:LinkButton>
            <asp:LinkButton ID="LinkButton4" runat="server" OnClick="LinkButton4_Click">Back</asp:LinkButton>
        </td>
    </tr>
</table>
<table id="tbl_update" runat="server" visible="false">
    <tr><td>Department</td><td><asp:Label ID="Label3" runat="server" /></td></tr>
    <tr><td>Investigation</td><td><asp:Label ID="Label4" runat="server" /></td></tr>
    <tr><td>Price</td><td><asp:TextBox ID="TextBox4" runat="server" /></td></tr>
    <tr><td colspan="2">
        <asp:ImageButton ID="ImageButton2" runat="server" AlternateText="Update" OnClick="ImageButton2_Click" />
        <asp:ImageButton ID="ImageButton3" runat="server" AlternateText="Cancel" OnClick="ImageButton3_Click" />
    </td></tr>
</table>
</form>
</body>
</html>
