<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="frmEditChallamDetails.aspx.cs" Inherits="MasterForms_frmEditChallamDetails" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="cc1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Edit Challan Details</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="sds" runat="server" />
    <asp:UpdatePanel ID="upchallanupdate" runat="server">
        <ContentTemplate>
            <table>
                <tr><td colspan="2"><asp:Label ID="Label20" runat="server" Text="Edit Challan Details" Font-Bold="true" /></td></tr>
                <tr>
                    <td><asp:Label ID="Label21" runat="server" Text="Customer Challan No" /></td>
                    <td><asp:TextBox ID="txteditCustChallanNo" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label22" runat="server" Text="Customer Challan Date" /></td>
                    <td><asp:TextBox ID="txteditCustChallanDate" runat="server" />
                        <asp:Image ID="Image3" runat="server" ImageUrl="~/images/Calendar.png" AlternateText="Calendar" />
                        <cc1:CalendarExtender ID="CalendarExtender3" runat="server" TargetControlID="txteditCustChallanDate" PopupButtonID="Image3" Format="dd/MM/yyyy" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label23" runat="server" Text="Description" /></td>
                    <td><asp:TextBox ID="txteditChallanDescription" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label24" runat="server" Text="Report Delivery Date" /></td>
                    <td><asp:TextBox ID="txteditReportDeliveryDate" runat="server" />
                        <asp:Image ID="Image4" runat="server" ImageUrl="~/images/Calendar.png" AlternateText="Calendar" />
                        <cc1:CalendarExtender ID="CalendarExtender4" runat="server" TargetControlID="txteditReportDeliveryDate" PopupButtonID="Image4" Format="dd/MM/yyyy" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label25" runat="server" Text="Priority" /></td>
                    <td><asp:RadioButton ID="rdbtnedit_Low" runat="server" GroupName="Priority" Text="Low" />
                        <asp:RadioButton ID="rdbtnedit_High" runat="server" GroupName="Priority" Text="High" /></td>
                </tr>
                <tr id="troldAgency" runat="server">
                    <td><asp:Label ID="Label27" runat="server" Text="Agency" />
                        <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" /></td>
                    <td>
                        <asp:GridView ID="grdeditagency" runat="server" AutoGenerateColumns="False" DataKeyNames="WitnessID,ChallanID"
                            OnRowEditing="grdeditagency_RowEditing" OnRowUpdating="grdeditagency_RowUpdating"
                            OnRowDeleting="grdeditagency_RowDeleting" OnRowCancelingEdit="grdeditagency_RowCancelingEdit"
                            OnRowDataBound="grdeditagency_RowDataBound">
                            <Columns>
                                <asp:TemplateField HeaderText="Sr. No"><ItemTemplate><%# Container.DataItemIndex + 1 %></ItemTemplate></asp:TemplateField>
                                <asp:TemplateField HeaderText="Agency Name">
                                    <ItemTemplate><%# Eval("AgencyNm") %></ItemTemplate>
                                    <EditItemTemplate>
                                        <asp:TextBox ID="txtagency" runat="server" Text='<%# Eval("AgencyNm") %>' />
                                    </EditItemTemplate>
                                </asp:TemplateField>
                                <asp:CommandField ShowEditButton="True" />
                                <asp:CommandField ShowDeleteButton="True" />
                            </Columns>
                        </asp:GridView>
                    </td>
                </tr>
                <tr>
                    <td colspan="2"><asp:Button ID="btneditchallan" runat="server" Text="Save" OnClick="btneditchallan_Click" />
                        <asp:Button ID="btncanceleditchallan" runat="server" Text="Cancel" OnClientClick="window.close();return false;" /></td>
                </tr>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
    </form>
</body>
</html>
