<%@ WebService Language="C#" Class="TorvaFen.Repository.Services.PublishingServiceAsmx" %>
