<%@ Control Language="C#" ClassName="header_admin" %>
<h1>Hospital Administration</h1>
