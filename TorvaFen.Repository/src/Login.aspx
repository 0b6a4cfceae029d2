<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Sign In</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Login ID="Login1" runat="server" />
        <a href="TemporaryRegister.aspx">Register</a>
    </form>
</body>
</html>
