<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="GoogleMapAPI.ascx.cs" Inherits="WebApplication.UserControls.GoogleMapAPI" %>
<div id="map" class="google-map"></div>
