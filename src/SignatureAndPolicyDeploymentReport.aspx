<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_SignatureAndPolicyDeploymentReport" Title="Signature and Policy Deployment Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Signature and Policy Deployment Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">
    <asp:Label ID="Label4" runat="server" Text="How signatures, policies and protection are deployed on the clients at the end of the chosen day." />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <div id="MBAMDiv" runat="server">
        <asp:Chart ID="Chart3" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Signature Deployment" /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList2" runat="server" OnItemDataBound="DataList2_ItemDataBound">
            <HeaderTemplate>
                <table id="VersusTable1" runat="server" style="float: left"><tr><th>Signatures</th></tr></table>
                <table id="VersusTable2" runat="server"><tr><th>Clients</th></tr></table>
            </HeaderTemplate>
            <ItemTemplate><table id="tab3" runat="server"><tr><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
        <asp:Chart ID="Chart2" runat="server" Height="320px">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Policy Distribution" /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList3" runat="server" OnItemDataBound="DataList3_ItemDataBound">
            <HeaderTemplate>
                <table id="PolicyDistribution1" runat="server" style="float: left"><tr><th>Policy</th><th>Version</th></tr></table>
                <table id="PolicyDistribution2" runat="server"><tr><th>Clients</th></tr></table>
            </HeaderTemplate>
            <ItemTemplate><table id="tab2" runat="server"><tr><td><%# HttpUtility.HtmlEncode(Eval("PolicyName")) %></td><td><%# HttpUtility.HtmlEncode(Eval("PolicyVersion")) %></td><td><%# Eval("ClientNumber") %></td></tr></table></ItemTemplate>
        </asp:DataList>
        <asp:Chart ID="Chart_PMStatus" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Protection Status" /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList_PMStatus" runat="server" OnItemDataBound="DataList_PMStatus_ItemDataBound">
            <HeaderTemplate>
                <table id="PMStatusTable1" runat="server" style="float: left"><tr><th>Status</th></tr></table>
                <table id="PMStatusTable2" runat="server"><tr><th>Clients</th></tr></table>
            </HeaderTemplate>
            <ItemTemplate><table id="tabPMS" runat="server"><tr><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <div id="MBAEDiv" runat="server">
        <asp:Chart ID="Chart1" runat="server">
            <Series><asp:Series Name="Series1" /></Series>
            <Titles><asp:Title Text="Exploit Protection Status" /></Titles>
        </asp:Chart>
        <asp:DataList ID="DataList1" runat="server">
            <HeaderTemplate><table><tr><th>Status</th><th>Clients</th></tr></table></HeaderTemplate>
            <ItemTemplate><table><tr><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
        </asp:DataList>
    </div>
    <asp:Chart ID="Chart_groupclients" runat="server">
        <Series><asp:Series Name="Series1" /></Series>
        <Titles><asp:Title Text="Clients by Group" /></Titles>
    </asp:Chart>
    <asp:DataList ID="DataList_groupclients" runat="server" OnItemDataBound="DataList_groupclients_ItemDataBound">
        <HeaderTemplate>
            <table id="GoupClientsTable1" runat="server" style="float: left"><tr><th>Group</th></tr></table>
            <table id="GoupClientsTable2" runat="server"><tr><th>Clients</th></tr></table>
        </HeaderTemplate>
        <ItemTemplate><table id="tabgroupclient" runat="server"><tr><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Number") %></td></tr></table></ItemTemplate>
    </asp:DataList>
</asp:Content>
