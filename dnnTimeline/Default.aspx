<%@ Page Language="C#" Inherits="dnnTimeline._Default" %>
<!DOCTYPE html>
<html>
<head><title>dnnTimeline</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
