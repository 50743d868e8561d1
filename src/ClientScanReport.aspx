<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_ClientScanReport" Title="Client Scan Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Client Scan Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Commands issued to the clients in the chosen range, and the clients that have not finished them." />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <asp:Chart ID="computersLastSignaturesChart" runat="server">
        <Series><asp:Series Name="Series1" /></Series>
        <Titles><asp:Title Text="Command Status" /><asp:Title /></Titles>
    </asp:Chart>
    <p><asp:Label ID="Label2" runat="server" Text="Clients with unfinished commands" Font-Bold="true" /></p>
    <asp:GridView ID="TopTenThreatsGridView0" runat="server" AutoGenerateColumns="false" OnDataBound="TopTenThreatsGridView0_DataBound">
        <Columns>
            <asp:BoundField DataField="CommandID" HeaderText="Command" />
            <asp:BoundField DataField="HostName" HeaderText="Host Name" />
            <asp:BoundField DataField="IPAddress" HeaderText="IP Address" />
            <asp:BoundField DataField="GroupName" HeaderText="Group" />
            <asp:BoundField DataField="IssueTime" HeaderText="Issued" />
            <asp:BoundField DataField="CommandType" HeaderText="Command Type" />
        </Columns>
    </asp:GridView>
</asp:Content>
