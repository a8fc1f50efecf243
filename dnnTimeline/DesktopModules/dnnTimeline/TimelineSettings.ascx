<%@ Control Language="C#" Inherits="dnnTimeline.DesktopModules.dnnTimeline.TimelineSettings" %>
Height: <asp:TextBox ID="HeightTextbox" runat="server" /><br />
RSS feed: <asp:TextBox ID="RSSTextBox" runat="server" /><br />
<asp:Button ID="Button1" runat="server" Text="Update" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="Cancel" OnClick="Button2_Click" />
