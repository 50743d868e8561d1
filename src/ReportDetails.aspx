<%@ Page Language="C#" Inherits="reports_ReportDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Threat Statistics Report</title>
</head>
<body style="font-family: Tahoma; font-size: 8.25pt">
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h2><asp:Label ID="ReportTitle" runat="server" /> <asp:Label ID="ThreatName" runat="server" /></h2>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <p>
                    <asp:Label ID="FilterLabel" runat="server" Text="Host Name:" />
                    <asp:TextBox ID="FilterBox" runat="server" AutoPostBack="true" OnTextChanged="FilterBox_TextChanged" oninput="document.getElementById('hdBox').value = this.value;" />
                    <asp:HiddenField ID="hdBox" runat="server" />
                    <asp:ImageButton ID="searchButton" runat="server" AlternateText="Search" OnClick="searchButton_Click" />
                    <asp:LinkButton ID="Search" runat="server" Text="Search" OnClick="Search_Click" />
                </p>
                <asp:DataList ID="DataList4" runat="server">
                    <HeaderTemplate><table><tr><th>Host Name</th><th>Detections</th><th>Last Detection</th></tr></table></HeaderTemplate>
                    <ItemTemplate>
                        <table><tr>
                            <td title="<%# HttpUtility.HtmlAttributeEncode((string)Eval("HostName")) %>"><%# HttpUtility.HtmlEncode(SubString((string)Eval("HostName"), 20)) %></td>
                            <td><%# Eval("Number") %></td>
                            <td><%# Eval("LastDetectionTime") %></td>
                        </tr></table>
                    </ItemTemplate>
                </asp:DataList>
                <p>
                    <asp:Button ID="HomeBtn" runat="server" Text="First" OnClick="HomeBtn_Click" />
                    <asp:Button ID="PreviousBtn" runat="server" Text="Previous" OnClick="PreviousBtn_Click" />
                    <asp:Label ID="Label2" runat="server" Text="Page" />
                    <asp:TextBox ID="indexBox" runat="server" AutoPostBack="true" OnTextChanged="indexBox_TextChanged" oninput="document.getElementById('hfBox').value = this.value;" Columns="3" />
                    <asp:Label ID="lb_totalPage" runat="server" />
                    <asp:Button ID="NextBtn" runat="server" Text="Next" OnClick="NextBtn_Click" />
                    <asp:Button ID="LastBtn" runat="server" Text="Last" OnClick="LastBtn_Click" />
                    <asp:Label ID="lb_ListInfo" runat="server" />
                    <asp:HiddenField ID="hfBox" runat="server" />
                </p>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
