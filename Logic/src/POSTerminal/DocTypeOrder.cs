namespace Logic
{
    /// <summary>
    /// Journal names for the values of POSTerminal.POSCheckDoctype.
    /// </summary>
    public enum DocTypeOrder
    {
        ORDERCHECK = (int)POSTerminal.POSCheckDoctype.FiscalCheck,
        ORDEROPENSHIFT = (int)POSTerminal.POSCheckDoctype.OpenShift,
        ORDERCLOSESHIFT = (int)POSTerminal.POSCheckDoctype.CloseShift
    }

    /// <summary>
    /// Journal names for the values of POSTerminal.POSCheckDocSubType.
    /// </summary>
    public enum DocSubTypeOrder
    {
        ORDERSELL = (int)POSTerminal.POSCheckDocSubType.FiscalCheck,
        ORDERRTTURN = (int)POSTerminal.POSCheckDocSubType.ExpenseCheck,
        ORDERPAYINROUTINE = (int)POSTerminal.POSCheckDocSubType.ServiceIntroduction,
        ORDERPAYOUTROUTINE = (int)POSTerminal.POSCheckDocSubType.ServiceIssuance
    }
}
