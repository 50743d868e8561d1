<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_TopRiskReport" Title="Top Risk Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Top Risk Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">
    <asp:Label ID="Label1" runat="server" Text="The threats, exploits, clients, users and applications most often met. Click a threat or exploit for the machines that met it." />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <script type="text/javascript">
        function openDetails(threatName, source) {
            var value = function (id) { return document.getElementById(id).value; };
            window.open(value('<%= reportAddress.ClientID %>') + 'ReportDetails.aspx?cid=' + encodeURIComponent(value('<%= cid.ClientID %>'))
                + '&threatname=' + encodeURIComponent(threatName) + '&starttime=' + encodeURIComponent(value('<%= sttime.ClientID %>'))
                + '&endtime=' + encodeURIComponent(value('<%= entime.ClientID %>')) + '&Source=' + source);
        }
    </script>
    <div id="top10threats" runat="server">
        <asp:Chart ID="Chart1" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Threats" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList2" runat="server" OnItemDataBound="DataList2_ItemDataBound">
            <HeaderTemplate><table id="TopThreatTable" runat="server"><tr><th>Threat</th><th>Detections</th></tr></table></HeaderTemplate>
            <ItemTemplate>
                <table id="tab2" runat="server"><tr>
                    <td><a href="#" onclick='openDetails(<%# HttpUtility.JavaScriptStringEncode((string)Eval("ThreatName"), true) %>, ""); return false;'><%# HttpUtility.HtmlEncode(Eval("ThreatName")) %></a></td>
                    <td><%# Eval("Number") %></td>
                </tr></table>
            </ItemTemplate>
        </asp:DataList>
    </div>
    <div id="top10exploit" runat="server">
        <asp:Chart ID="Chart4" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Exploits" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList4" runat="server">
            <HeaderTemplate><table><tr><th>Exploit</th><th>Detections</th></tr></table></HeaderTemplate>
            <ItemTemplate>
                <table><tr>
                    <td><a href="#" onclick='openDetails(<%# HttpUtility.JavaScriptStringEncode((string)Eval("ThreatName"), true) %>, "MBAE"); return false;'><%# HttpUtility.HtmlEncode(Eval("ThreatName")) %></a></td>
                    <td><%# Eval("Number") %></td>
                </tr></table>
            </ItemTemplate>
        </asp:DataList>
    </div>
    <div id="top10clinetsthreats" runat="server">
        <asp:Chart ID="Chart2" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Clients with most Threats" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList1" runat="server" OnItemDataBound="DataList1_ItemDataBound">
            <HeaderTemplate><table id="TopClientTable" runat="server"><tr><th>Client</th><th>Detections</th></tr></table></HeaderTemplate>
            <ItemTemplate><table id="tab1" runat="server"><tr><td><%# HttpUtility.HtmlEncode(Eval("HostName")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <div id="top10clinetsexploits" runat="server">
        <asp:Chart ID="Chart5" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Clients with most Exploits" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList5" runat="server">
            <HeaderTemplate><table><tr><th>Client</th><th>Exploits</th></tr></table></HeaderTemplate>
            <ItemTemplate><table><tr><td><%# HttpUtility.HtmlEncode(Eval("HostName")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <div id="top10usersthreats" runat="server">
        <asp:Chart ID="Chart3" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Users with most Threats" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList3" runat="server" OnItemDataBound="DataList3_ItemDataBound">
            <HeaderTemplate><table id="TopUsersTable" runat="server"><tr><th>User</th><th>Client</th><th>Detections</th></tr></table></HeaderTemplate>
            <ItemTemplate>
                <table id="tab3" runat="server"><tr>
                    <td><asp:Label ID="UserNameLabel" runat="server" Text='<%# Eval("UserName") %>' ToolTip='<%# Eval("UserName") %>' /></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("HostName")) %></td>
                    <td><%# Eval("Number") %></td>
                </tr></table>
            </ItemTemplate>
        </asp:DataList>
    </div>
    <div id="top10usersexploits" runat="server">
        <asp:Chart ID="Chart6" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Users with most Exploits" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList6" runat="server">
            <HeaderTemplate><table><tr><th>User</th><th>Client</th><th>Exploits</th></tr></table></HeaderTemplate>
            <ItemTemplate><table><tr><td><%# HttpUtility.HtmlEncode(Eval("UserName")) %></td><td><%# HttpUtility.HtmlEncode(Eval("HostName")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <div id="top10applications" runat="server">
        <asp:Chart ID="Chart7" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Top 10 Applications Exploited" /><asp:Title /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList7" runat="server">
            <HeaderTemplate><table><tr><th>Application</th><th>Exploits</th></tr></table></HeaderTemplate>
            <ItemTemplate><table><tr><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <asp:Panel ID="panel1" runat="server">
        <input type="hidden" id="sttime" runat="server" />
        <input type="hidden" id="entime" runat="server" />
        <input type="hidden" id="cid" runat="server" />
        <input type="hidden" id="un" runat="server" />
        <input type="hidden" id="up" runat="server" />
        <input type="hidden" id="reportAddress" runat="server" />
    </asp:Panel>
</asp:Content>
