// Stand-in for the fiscal server: its registry (seeded from seed.json) and its state (state.json
// and the stored documents in the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace FiscalServer
{
    /// <summary>
    /// seed.json: the points of sale, their registers and the cashiers (DRFO or EDRPOU of the
    /// certificate) allowed on each register.
    /// </summary>
    public class Seed
    {
        [JsonProperty("taxobjects")]
        public List<SeedObject> TaxObjects { get; set; }
    }

    public class SeedObject
    {
        [JsonProperty("guid")]
        public string Guid { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("tin")]
        public long Tin { get; set; }
        [JsonProperty("cashregisters")]
        public List<SeedRegister> CashRegisters { get; set; }
    }

    public class SeedRegister
    {
        [JsonProperty("numfiscal")]
        public long NumFiscal { get; set; }
        [JsonProperty("numlocal")]
        public int NumLocal { get; set; }
        [JsonProperty("cashiers")]
        public List<string> Cashiers { get; set; }
    }

    /// <summary>
    /// Who signed a document: the subject of the signer's certificate.
    /// </summary>
    public class Signer
    {
        public string Name { get; set; }
        public string Drfo { get; set; }
        public string Edrpou { get; set; }
        public string IssuerId { get; set; }
        public string Serial { get; set; }
        public string KeyId { get; set; }
    }

    public class RegisterState
    {
        public long NextLocalNum { get; set; } = 1;
        public bool ShiftOpen { get; set; }
        public long ShiftId { get; set; }
        public string LastDocKind { get; set; }
    }

    public class ShiftState
    {
        public long ShiftId { get; set; }
        public long NumFiscal { get; set; }
        public DateTime Opened { get; set; }
        public Signer Opener { get; set; }
        public DateTime? Closed { get; set; }
        public Signer Closer { get; set; }
        public ShiftTotals Totals { get; set; } = new ShiftTotals();
    }

    public class ShiftTotals
    {
        public int SaleCount { get; set; }
        public double SaleSum { get; set; }
        public int ReturnCount { get; set; }
        public double ReturnSum { get; set; }
        public double ServiceInput { get; set; }
        public double ServiceOutput { get; set; }
        public Dictionary<string, double> Payments { get; set; } = new Dictionary<string, double>();
        public long LastOrderNum { get; set; }
    }

    public class DocumentState
    {
        public long FiscalNum { get; set; }
        public long NumFiscal { get; set; }
        public long ShiftId { get; set; }
        /// <summary>"Check" or "ZForm" (POSDocDoctype).</summary>
        public string DocType { get; set; }
        public int CheckType { get; set; }
        public int CheckSubType { get; set; }
        public string Uid { get; set; }
        public long OrderNum { get; set; }
        public DateTime Received { get; set; }
        public Signer Signer { get; set; }
    }

    public class State
    {
        public long NextFiscalNum { get; set; } = 100000001;
        public long NextShiftId { get; set; } = 1;
        public Dictionary<long, RegisterState> Registers { get; set; } = new Dictionary<long, RegisterState>();
        public List<ShiftState> Shifts { get; set; } = new List<ShiftState>();
        public List<DocumentState> Documents { get; set; } = new List<DocumentState>();
    }

    /// <summary>
    /// The data folder: seed.json (read), state.json (counters, registers, shifts, documents) and
    /// docs/N.p7s, N.xml, N.ticket.p7s per fiscal number N (the signed request as received, the
    /// document with its ORDERTAXNUM, the signed TICKET).
    /// </summary>
    public class FiscalState
    {
        private readonly string folder;

        public Seed Seed { get; private set; }
        public State State { get; private set; }

        public FiscalState(string dataFolder)
        {
            folder = dataFolder;
            Directory.CreateDirectory(Path.Combine(folder, "docs"));
            // The registry of points of sale, registers and cashiers is read once from seed.json,
            // so edits take effect only on restart, unlike the real server, whose registry is kept
            // by the tax service.
            Seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(folder, "seed.json")));
            string stateFile = Path.Combine(folder, "state.json");
            State = File.Exists(stateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile)) : new State();
        }

        public SeedObject FindObject(long numFiscal, out SeedRegister register)
        {
            register = null;
            foreach (SeedObject obj in Seed.TaxObjects)
            {
                register = obj.CashRegisters.FirstOrDefault(r => r.NumFiscal == numFiscal);
                if (register != null)
                    return obj;
            }
            return null;
        }

        /// <summary>
        /// The owner of the point of sale (its TIN is the signer's EDRPOU or DRFO) or a cashier
        /// listed on the register.
        /// </summary>
        public static bool Allowed(Signer signer, SeedObject obj, SeedRegister register)
        {
            string owner = string.IsNullOrEmpty(signer.Edrpou) ? signer.Drfo : signer.Edrpou;
            return owner == obj.Tin.ToString()
                || register.Cashiers != null && register.Cashiers.Any(c => c == signer.Drfo || c == signer.Edrpou || c == signer.KeyId);
        }

        public RegisterState Register(long numFiscal)
        {
            RegisterState reg;
            if (!State.Registers.TryGetValue(numFiscal, out reg))
            {
                reg = new RegisterState();
                State.Registers[numFiscal] = reg;
            }
            return reg;
        }

        public void SaveDocument(DocumentState doc, byte[] request, string xml, byte[] ticket)
        {
            string name = Path.Combine(folder, "docs", doc.FiscalNum.ToString());
            File.WriteAllBytes(name + ".p7s", request);
            File.WriteAllBytes(name + ".xml", FiscalService.Encoding1251.GetBytes(xml));
            File.WriteAllBytes(name + ".ticket.p7s", ticket);
            State.Documents.Add(doc);
            File.WriteAllText(Path.Combine(folder, "state.json"), JsonConvert.SerializeObject(State, Formatting.Indented));
        }

        public string ReadXml(long fiscalNum)
        {
            return FiscalService.Encoding1251.GetString(File.ReadAllBytes(Path.Combine(folder, "docs", fiscalNum + ".xml")));
        }
    }
}
