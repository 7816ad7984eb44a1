<%@ Application Inherits="StbVerwaltung.WebApiApplication" Language="C#" %>
