<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="TorvaFen.Repository.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Files</title>
</head>
<body>
    <form id="form" runat="server">
        <p>
            <asp:TextBox ID="txtSearchQuery" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:LoginName ID="LoginName" runat="server" />
            <asp:LoginStatus ID="LoginStatus" runat="server" />
        </p>
        <asp:PlaceHolder ID="plcMessage" runat="server" />
        <asp:PlaceHolder ID="plcParent" runat="server">
            <a href="?d=<%= HttpUtility.UrlEncode(ParentPath) %>">..</a>
        </asp:PlaceHolder>
        <asp:ListView ID="lstFileSystemInfo" runat="server" OnItemDataBound="lstFileSystemInfo_ItemDataBound">
            <LayoutTemplate>
                <ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul>
            </LayoutTemplate>
            <ItemTemplate>
                <li><img id="imgIcon" runat="server" /> <a id="aLink" runat="server"><%# Eval("Name") %></a></li>
            </ItemTemplate>
        </asp:ListView>
    </form>
</body>
</html>
