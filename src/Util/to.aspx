<%@ Page Language="C#" Inherits="IxlaDex.Util.to" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        todown();
    }
</script>
