<%@ WebService Language="C#" Class="TorvaFen.Repository.Services.UserServiceAsmx" %>
