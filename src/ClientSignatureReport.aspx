<%@ Page Language="C#" MasterPageFile="~/ReportMasterPage.master" Inherits="reports_ClientSignatureReport" Title="Client Signature Report" %>
<asp:Content ContentPlaceHolderID="ReportTitle" runat="server">Client Signature Report</asp:Content>
<asp:Content ContentPlaceHolderID="ContentDescription" runat="server">
    <asp:Label ID="Label3" runat="server" Text="The signature database versions of the clients at the end of the chosen day." />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentReportView" runat="server">
    <table id="tab1" runat="server">
        <tr>
            <td valign="top">
                <asp:Chart ID="Chart2" runat="server">
                    <Series><asp:Series Name="Series1" /></Series>
                    <Titles><asp:Title Text="Clients by Database Version" /></Titles>
                </asp:Chart>
                <asp:DataList ID="DataList1" runat="server" OnItemDataBound="DataList1_ItemDataBound">
                    <HeaderTemplate><table id="tab2" runat="server"><tr><th>Database Version</th><th>Clients</th></tr></table></HeaderTemplate>
                    <ItemTemplate><table id="tab3" runat="server"><tr><td><asp:Label ID="Label1" runat="server" Text='<%# HttpUtility.HtmlEncode(Eval("Name")) %>' /></td><td><asp:Label ID="Label2" runat="server" Text='<%# Eval("Number") %>' /></td></tr></table></ItemTemplate>
                </asp:DataList>
            </td>
            <td valign="top">
                <asp:Chart ID="Chart1" runat="server">
                    <Series><asp:Series Name="Series1" /></Series>
                    <Titles><asp:Title Text="Most Deployed Database Versions" /></Titles>
                </asp:Chart>
                <asp:DataList ID="DataList2" runat="server" OnItemDataBound="DataList2_ItemDataBound">
                    <HeaderTemplate><table id="tab4" runat="server"><tr><th>Database Version</th><th>Clients</th></tr></table></HeaderTemplate>
                    <ItemTemplate><table id="tab5" runat="server"><tr><td><asp:Label ID="Label1" runat="server" Text='<%# HttpUtility.HtmlEncode(Eval("Name")) %>' /></td><td><asp:Label ID="Label2" runat="server" Text='<%# Eval("Number") %>' /></td></tr></table></ItemTemplate>
                </asp:DataList>
            </td>
        </tr>
    </table>
</asp:Content>
