<%@ Control Language="C#" Inherits="dnnTimeline.DesktopModules.Timeline" %>
<%@ Register Assembly="TimelineNet" Namespace="TimelineNet" TagPrefix="tl" %>
<tl:Timeline ID="Timeline1" runat="server" Height="400px" />
