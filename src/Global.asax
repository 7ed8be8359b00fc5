<%@ Application Codebehind="Global.asax.cs" Inherits="webapiControl.WebApiApplication" Language="C#" %>
