<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="TorvaFen.Repository.ChangePassword" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Change Password</title>
</head>
<body>
    <form id="form" runat="server">
        <asp:PlaceHolder ID="plcMessage" runat="server" />
        <asp:ChangePassword ID="ChangePasswordControl" runat="server" />
    </form>
</body>
</html>
