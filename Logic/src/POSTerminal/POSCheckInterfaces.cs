namespace Logic.POSTerminal
{
    /// <summary>
    /// Values are fixed explicitly; each kind covers both opening and closing of that receipt.
    /// </summary>
    public enum POSCheckDocSubType : int
    {
        FiscalCheck = 0,  // Відкриття фіскального чеку, або закриття фіскального чеку
        ExpenseCheck = 1,// відкриття чеку на видачу з каси, або закриття чеку на видачу з каси
        ServiceIntroduction = 2,// відкриття чеку службового внесення, або закриття чеку службового внесення	
        ServiceIssuance = 3// відкриття чеку службової видачі, або закриття чеку службової видачі
    }

    public enum POSCheckDoctype
    {
        FiscalCheck,
        OpenShift,
        CloseShift
    }

    /// <summary>
    /// Codes follow declaration order from OK = 0, and ERRORCODE sends the number, so inserting a
    /// member renumbers every later code.
    /// </summary>
    public enum POSCheckErrorCode : int
    {
        OK,
        CashRegisterAbsent,								//1    вказанний РРО відсутній в мережі Державної фіскальної служби України							
        OperatorAccessToCashRegisterNotGranted,         //2  не знайдено відповідності між касиром та вказаним РРО
        InvalidTin,                                     //3 податковий номер не знайдено
        ShiftAlreadyOpened,
        ShiftNotOpened,
        LastDocumentMustBeZForm,
        CheckLocalNumberInvalid
    }
    public enum POSDocDoctype
    {
        Check,
        ZForm
    }
}
