<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_Default.aspx.cs" Inherits="TorvaFen.Repository._Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Sample Files</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>The sample files have been published. <a href="Default.aspx">Show them</a></p>
    </form>
</body>
</html>
