<%@ Control Language="C#" ClassName="footer" %>
<hr />
