global using CSPLibNET2;
global using static CSPLibNET2.Interface;
