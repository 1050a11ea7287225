/*
 * Declares the callback that receives POS terminal response objects after a load.
 */
namespace Logic.POSTerminal
{
    public delegate void LoadDataDelegate(POSTerminalResponseObjects result);
}
