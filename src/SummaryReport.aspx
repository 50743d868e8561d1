<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_SummaryReport" Title="Summary Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Summary Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">The overall state of the clients, their threats and commands.</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <asp:Label ID="Label8" runat="server" Text="Overall System Status" Font-Bold="true" />
    <table id="tab1" runat="server">
        <tr>
            <td valign="top">
                <table id="tab2" runat="server">
                    <tr><th colspan="2"><asp:Label ID="Label1" runat="server" Text="System Status" /></th></tr>
                    <tr><td><asp:Label ID="Label2" runat="server" Text="Management Server" /></td><td><asp:Label ID="labelServer" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="Label3" runat="server" Text="Online Clients" /></td><td><asp:Label ID="labelClientNumber" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="Label4" runat="server" Text="Total Clients" /></td><td><asp:Label ID="label_Total" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="Label5" runat="server" Text="Client Protection" /></td><td><asp:Label ID="labelClientLastUpdate" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="Label6" runat="server" Text="Threats Detected" /></td><td><asp:Label ID="label_Criticalt" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="Label7" runat="server" Text="System Commands" /></td><td><asp:Label ID="labelCommandCompleted" runat="server" /></td></tr>
                </table>
            </td>
            <td valign="top">
                <asp:Chart ID="OnlineIn24HoursChart" runat="server">
                    <Series><asp:Series Name="SeriesOnline" /><asp:Series Name="SeriesTotal" /></Series>
                    <Titles><asp:Title Text="Online Clients in 24 Hours" /></Titles>
                </asp:Chart>
            </td>
        </tr>
    </table>
    <asp:Chart ID="Chart3" runat="server">
        <Series><asp:Series Name="Series1" /></Series>
        <Titles><asp:Title Text="Daily Threat Detections" /><asp:Title /></Titles>
    </asp:Chart>
    <div id="test1" runat="server">
        <asp:Chart ID="computersLastSignaturesChart" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Client Protection" /></Titles>
        </asp:Chart>
    </div>
    <div id="test2" runat="server">
        <asp:Chart ID="Chart4" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Daily Exploit Detections" /><asp:Title /></Titles>
        </asp:Chart>
    </div>
    <asp:Chart ID="Chart1" runat="server">
        <Series><asp:Series Name="Series1" /></Series>
        <Titles><asp:Title Text="Top 10 Threats" /><asp:Title /></Titles>
    </asp:Chart>
    <asp:Chart ID="Chart2" runat="server">
        <Series><asp:Series Name="Series1" /></Series>
        <Titles><asp:Title Text="Top 10 Clients with most Threats" /><asp:Title /></Titles>
    </asp:Chart>
</asp:Content>
