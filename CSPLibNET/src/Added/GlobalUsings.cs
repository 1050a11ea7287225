global using CSPLibNET2;
global using static CSPLibNET2.Interface;
// Codec's nested exceptions under the top-level names some L0 files use (RemoteContext, StreamBaseContext).
global using EDecode = CSPLibNET2.Codec.EDecode;
global using EEncode = CSPLibNET2.Codec.EEncode;
