<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_ThreatTrendReport" Title="Threat Trend Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Threat Trend Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Threats and exploits detected on the clients, by week and by day." />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <div id="weeklythreat" runat="server">
        <asp:Chart ID="Chart1" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Weekly Threat Detections" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList1" runat="server" OnItemDataBound="DataList1_ItemDataBound">
            <HeaderTemplate>
                <table id="WeeklyThreatTable1" runat="server" style="float: left"><tr><th>Week</th></tr></table>
                <table id="WeeklyThreatTable2" runat="server"><tr><th>Threats</th></tr></table>
            </HeaderTemplate>
            <ItemTemplate>
                <table id="tabweeklythreat" runat="server"><tr><td><%# Eval("Name") %></td><td><%# Eval("Number") %></td></tr></table>
            </ItemTemplate>
        </asp:DataList>
    </div>
    <div id="weeklyexploit" runat="server">
        <asp:Chart ID="Chart3" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Weekly Exploit Detections" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList2" runat="server">
            <HeaderTemplate><table><tr><th>Week</th><th>Exploits</th></tr></table></HeaderTemplate>
            <ItemTemplate><table><tr><td><%# Eval("Name") %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <div id="dailythreat" runat="server">
        <asp:Chart ID="Chart2" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Daily Threat Detections" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList3" runat="server" OnItemDataBound="DataList3_ItemDataBound">
            <HeaderTemplate>
                <table id="DailyThreatTable1" runat="server" style="float: left"><tr><th>Day</th></tr></table>
                <table id="DailyThreatTable2" runat="server"><tr><th>Threats</th></tr></table>
            </HeaderTemplate>
            <ItemTemplate>
                <table id="tabdailythreat" runat="server"><tr><td><asp:Label ID="NameLabel" runat="server" Text='<%# Eval("Name") %>' /></td><td><%# Eval("Number") %></td></tr></table>
            </ItemTemplate>
        </asp:DataList>
    </div>
    <div id="dialyexploit" runat="server">
        <asp:Chart ID="Chart4" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Daily Exploit Detections" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList4" runat="server">
            <HeaderTemplate><table><tr><th>Day</th><th>Exploits</th></tr></table></HeaderTemplate>
            <ItemTemplate><table><tr><td><%# Eval("Name") %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
</asp:Content>
