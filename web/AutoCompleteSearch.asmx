<%@ WebService Language="C#" Class="Products.Services.AutoCompleteSearch" %>
