<%@ Page Language="C#" Inherits="TimePhoto._Default" %>
<%@ Register Assembly="TimelineNet" Namespace="TimelineNet" TagPrefix="tl" %>
<!DOCTYPE html>
<html>
<head><title>TimePhoto</title></head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="SourceLocationTextbox" runat="server" />
        <asp:Button ID="LoadImagesButton" runat="server" Text="Load images" />
        <tl:Timeline ID="Timeline1" runat="server" Height="600px" EnableViewState="false" />
    </form>
</body>
</html>
