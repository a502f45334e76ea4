<%@ Control Language="C#" ClassName="sidemenu_admin" %>
<p><a href="AccountDeptUserid.aspx">Sign in</a> | <a href="insert_investigation.aspx">Insert Investigation</a> | <a href="Insert_investigation.2.aspx">Investigation Entries</a></p>
