<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_ServerSystemReport" Title="Server System Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Server System Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">The state of the Management Server at the end of the chosen day.</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <table id="mytable" runat="server">
        <tr><th colspan="2"><asp:Label ID="Label1" runat="server" Text="Server System Status" /></th></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="CPU Usage" /></td><td><asp:Label ID="labelCpuUsage" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label3" runat="server" Text="Physical Memory" /></td><td><asp:Label ID="labelPhysicalMemory" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label4" runat="server" Text="Memory Usage" /></td><td><asp:Label ID="labelMemoryUsage" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label5" runat="server" Text="System Disk Space" /></td><td><asp:Label ID="labelSystemDiskSpace" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label6" runat="server" Text="System Disk Free Space" /></td><td><asp:Label ID="labelSystemDiskFreeSpace" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label7" runat="server" Text="Database Disk Space" /></td><td><asp:Label ID="labelDatabaseDiskSpace" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label8" runat="server" Text="Database Disk Free Space" /></td><td><asp:Label ID="labelDatabaseDiskFreeSpace" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label9" runat="server" Text="Operating System" /></td><td><asp:Label ID="labelOS" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label10" runat="server" Text="Service Pack" /></td><td><asp:Label ID="labelServicePack" runat="server" /></td></tr>
    </table>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
