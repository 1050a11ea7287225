/*
 * Maps each server command to the address a request for it is sent to, so callers pick a command
 * and get a full address without knowing the server layout. The single static method reads a base
 * address from the shared Config.Values store on every call and appends a fixed relative path
 * chosen by the command. A change to that store therefore takes effect on the next call. One group
 * of commands builds on a second configuration key instead, a few return fixed absolute addresses,
 * and any command not listed yields an empty string. The class keeps no state of its own.
 */
using System;

namespace Core.ServerIO
    {
    /// <summary>
    /// Static and stateless: nothing is cached between calls, so concurrent callers share only what
    /// Config.Values holds. No setup call is needed before URL, beyond that store holding the keys
    /// read below.
    /// </summary>
    public static class Services
        {
        /// <summary>
        /// Returns the address for cmd by a single switch. Many commands share one address, and the
        /// returned string never contains the command itself, so anything that tells two such
        /// commands apart has to travel outside it. For example, getaccounts and deluseracnt both
        /// yield the ServerURL value followed by App/Accounting/Service, which makes the two
        /// strings identical. Callers get a string in every case and no exception from the switch
        /// itself; the only failures come from the configuration casts.
        /// </summary>
        public static String URL (ServerCmd cmd)
            {
            // Read and cast before the switch, so this step runs even for commands that use
            // ServerURL1 or a fixed absolute address. A stored value that is not a string makes
            // the cast throw InvalidCastException for every command, including those that never
            // use it. A null value casts without error, and C# string concatenation treats null as
            // empty, so the cases that append a path would then return only the relative path,
            // such as App/DB/Service.
            String URI_Base = (String) Config.Values ["ServerURL"];
            // A switch over the enum cannot list the same value twice, because the compiler
            // rejects duplicate case labels, so each command maps to exactly one address. The
            // blocks below are grouped only by shared path, and several paths, such as
            // App/Municipal/Service and App/CityTransport/Service, appear in more than one block.
            // Changing a service path therefore means finding every block that returns it.
            switch (cmd)
    	        {
                    // Each case joins the base with a literal path and returns at once, so there
                    // is no fall-through to reason about. No separator is inserted: a base of B/
                    // yields B/App/Partner/Service, while a base of B yields BApp/Partner/Service,
                    // so the configured value has to end with a slash. getbanks is the only
                    // command routed to the Partner path.
                    case ServerCmd.getbanks: return URI_Base + @"App/Partner/Service";   
                    // test returns the base unchanged, with nothing appended, which makes it the
                    // one case whose result equals the configured ServerURL exactly. If that value
                    // is null, this case returns null, while every other case returns a non-null
                    // string, either built by concatenation or, for the default, empty.
                    case ServerCmd.test: return URI_Base;
                    // The eight commands from tso through ipay_confirm all resolve to
                    // App/OrgSrv/Service. The bank_ commands further down use the deeper
                    // App/OrgSrv/BNK/Service path under the same prefix, so the two groups reach
                    // distinct addresses.
                    case ServerCmd.tso: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.orginfo: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.getonlysoinfo: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.getallptncats: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.auth_el: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.getbalans_el: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.pay_el: return URI_Base + @"App/OrgSrv/Service";
                    case ServerCmd.ipay_confirm: return URI_Base + @"App/OrgSrv/Service";

                    // The 56 commands from getaccounts to getprvaccountstatestr all return
                    // App/Accounting/Service. Because each case returns independently, moving one
                    // command to another service means editing only its own line; the rest of the
                    // block is unaffected.
                    case ServerCmd.getaccounts: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getaccountsex: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpaysrctypes: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpayacctypes: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.setuseracnt: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.upduseracnt: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.setuseracntex: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.closeuseracnt: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.deluseracnt: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getuseracnt: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getuseracntsrv: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getuseracntsrvex: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getuserprvacnt: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvs: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvbankbranches: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvaccounts: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvaccountstate: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvaccountstates: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvaccountrequisites: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvaccountallowed: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.openprvaccount: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.checkprvdocumentstatus: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvdeposits: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvdepositstate: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvdepositproperties: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvdepositallowed: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.openprvdeposit: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvcredits: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvcreditstate: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvcreditproperties: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvcreditpaymentschedule: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getoperations: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getmonthoperationstotal: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getoperationrstwithplan: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getmainjournaloperations: return URI_Base + @"App/Accounting/Service";
                    // payprv sits with the Accounting commands, while payservice, pay_mcp, paytaxi
                    // and the other pay commands further down each return the address of their own
                    // block, so a shared verb in the name says nothing about the address.
                    case ServerCmd.payprv: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getlpannedoperations: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.addplannedoperations: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getmissedplan: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.setplannedoperation: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.mergeplannedoperations: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpayarch: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpayanlyearoperation: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpayanlmonoperation: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpayanlmonsvcoperation: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getpayminmaxdate: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getincoperationrst: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.payincsvcoperationcash: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvservicesforpay: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getwaitterminaloperations: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getoperationobjs: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.setoperation: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getexchange: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.regprvaccount: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvprofile: return URI_Base + @"App/Accounting/Service";
                    case ServerCmd.getprvaccountstatestr: return URI_Base + @"App/Accounting/Service";

                    // Only registerclientrequest and getmyrequests reach App/BankRequest/Service.
                    case ServerCmd.registerclientrequest: return URI_Base + @"App/BankRequest/Service";
                    case ServerCmd.getmyrequests: return URI_Base + @"App/BankRequest/Service";

                    // The 24 commands from geteventlog through getkoatuustlm return
                    // App/DB/Service. The three ps2_ comment commands further down also map to
                    // this address, even though the neighbouring ps2_ commands go to
                    // App/PayServices/Service.
                    case ServerCmd.geteventlog: return URI_Base + @"App/DB/Service";
                    case ServerCmd.cleareventlog: return URI_Base + @"App/DB/Service";
                    case ServerCmd.gettarifs: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getpartner: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getpartnersum: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getpartnertarif: return URI_Base + @"App/DB/Service";
                    case ServerCmd.gethb: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getnote: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getpartnerdetail: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getpartneroffice: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getpartnerfinresult: return URI_Base + @"App/DB/Service";
                    case ServerCmd.gethbname: return URI_Base + @"App/DB/Service";
                    case ServerCmd.gethbsurname: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getserviceregions: return URI_Base + @"App/DB/Service";
                    case ServerCmd.recallteluser: return URI_Base + @"App/DB/Service";
                    case ServerCmd.confirmteluser: return URI_Base + @"App/DB/Service";
                    // setuser goes to the DB address, unlike setSession and setPassword, which use
                    // the ClientData address below.
                    case ServerCmd.setuser: return URI_Base + @"App/DB/Service";
                    case ServerCmd.gethbkoatuu: return URI_Base + @"App/DB/Service";
                    case ServerCmd.gethbcountries: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getkoatuuobl: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getkoatuuoblreg: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getkoatuuoblcity: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getkoatuuoblstlm: return URI_Base + @"App/DB/Service";
                    case ServerCmd.getkoatuustlm: return URI_Base + @"App/DB/Service";
    
                    // The YT path collects the 24 commands from cert through gethbsuer. Mobile
                    // variants such as registrationmob and recallpasswordmob share the address
                    // with their plain counterparts, so any difference between them is not
                    // expressed in the address.
                    case ServerCmd.cert: return URI_Base + @"App/YT/Service";
                    case ServerCmd.registration: return URI_Base + @"App/YT/Service";
                    case ServerCmd.registrationmob: return URI_Base + @"App/YT/Service";
                    case ServerCmd.forgotpass: return URI_Base + @"App/YT/Service";
                    case ServerCmd.recallpassword: return URI_Base + @"App/YT/Service";
                    case ServerCmd.recallpasswordmob: return URI_Base + @"App/YT/Service";
                    case ServerCmd.confirmpasswordmob: return URI_Base + @"App/YT/Service";
                    // config here is a ServerCmd member sent to the YT address; it has no link to
                    // the local Config.Values store read at the top of the method.
                    case ServerCmd.config: return URI_Base + @"App/YT/Service";
                    case ServerCmd.countries: return URI_Base + @"App/YT/Service";
                    case ServerCmd.cashcatlist: return URI_Base + @"App/YT/Service";
                    case ServerCmd.findtransport: return URI_Base + @"App/YT/Service";
                    case ServerCmd.gettemplate: return URI_Base + @"App/YT/Service";
                    // sendsms returns the YT address, while sendmail and senderror return the
                    // ClientData address, so these similar commands reach different services.
                    case ServerCmd.sendsms: return URI_Base + @"App/YT/Service";
                    case ServerCmd.getpassrule: return URI_Base + @"App/YT/Service";
                    case ServerCmd.getpassregex: return URI_Base + @"App/YT/Service";
                    case ServerCmd.getpasstools: return URI_Base + @"App/YT/Service";
                    case ServerCmd.getsvcgrps: return URI_Base + @"App/YT/Service";
                    case ServerCmd.reqcmp: return URI_Base + @"App/YT/Service";
                    case ServerCmd.getsvcforpaybygrp: return URI_Base + @"App/YT/Service";
                    case ServerCmd.certreq: return URI_Base + @"App/YT/Service";
                    case ServerCmd.getcertbyid: return URI_Base + @"App/YT/Service";
                    case ServerCmd.editcert: return URI_Base + @"App/YT/Service";
                    case ServerCmd.updatecertsign: return URI_Base + @"App/YT/Service";
                    case ServerCmd.gethbsuer: return URI_Base + @"App/YT/Service";

                    // App/ClientData/Service is shared by these nine commands and by the ten
                    // storage commands after the blank line. The labels use mixed-case members
                    // such as addDefLogin, and because C# identifiers are case-sensitive they must
                    // match the ServerCmd members exactly.
                    case ServerCmd.addDefLogin: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.delDefLogin: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.getDefLogins: return URI_Base + @"App/ClientData/Service";
                    // setSession is one of three session commands with separate addresses:
                    // pcsetsession returns the PCab address and anlsetsession the AnalyticalSystem
                    // address.
                    case ServerCmd.setSession: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.setPassword: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.syncStore: return URI_Base + @"App/ClientData/Service";
                    // keepAlive likewise differs from pckeepalive, which returns the PCab address.
                    case ServerCmd.keepAlive: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.sendmail: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.senderror: return URI_Base + @"App/ClientData/Service";

                    // The ten storage commands, from ytsStore to ytDropAll, return the same
                    // ClientData address as the block above. Two of them carry the yt prefix
                    // rather than yts, and both spellings are used as the enum members are
                    // written.
                    case ServerCmd.ytsStore: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsStoreMany: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsUpdate: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsRetrieveByDt: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsRetrieveByID: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsRetrieveByIDs: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsDropByID: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytsDropByIDs: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytDropAllType: return URI_Base + @"App/ClientData/Service";
                    case ServerCmd.ytDropAll: return URI_Base + @"App/ClientData/Service";


                    // Railway uses two addresses: find and railstationlocation go to the
                    // Autocomplete endpoint, and the rest go to the Service endpoint below. The
                    // same Autocomplete-versus-Service split recurs for TetrisAero, Bus and
                    // CityTransport, each with its own pair of paths.
                    case ServerCmd.find: return URI_Base + @"App/Railway/Autocomplete";
                    case ServerCmd.railstationlocation: return URI_Base + @"App/Railway/Autocomplete";

                    // The eleven commands from trains_full to get_ticket share
                    // App/Railway/Service.
                    case ServerCmd.trains_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.prices: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.places_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.reserve_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.book_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.reservebook_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.reserv_cancel: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.pay_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.cancel_full: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.return_confirm: return URI_Base + @"App/Railway/Service";
                    case ServerCmd.get_ticket: return URI_Base + @"App/Railway/Service";


                    // query, location and findcity take the TetrisAero Autocomplete address. The
                    // plain names query and location resolve here only, not to any railway, bus or
                    // city transport endpoint.
                    case ServerCmd.query: return URI_Base + @"App/TetrisAero/Autocomplete";
                    case ServerCmd.location: return URI_Base + @"App/TetrisAero/Autocomplete";
                    case ServerCmd.findcity: return URI_Base + @"App/TetrisAero/Autocomplete";

                    // The eight commands from search to getAviaTicket use App/TetrisAero/Service.
                    // book is a different enum member from bookBus and book_full, so the three
                    // reach three different addresses.
                    case ServerCmd.search: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.rules: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.book: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.validair: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.book_cancel: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.bay_flight: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.bay_cancel: return URI_Base + @"App/TetrisAero/Service";
                    case ServerCmd.getAviaTicket: return URI_Base + @"App/TetrisAero/Service";

                    // findbussstations is the only Bus command sent to the Autocomplete endpoint.
                    case ServerCmd.findbussstations: return URI_Base + @"App/Bus/Autocomplete";

                    // The eight commands from cities through getBusTicket share App/Bus/Service.
                    case ServerCmd.cities: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.busses: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.seats: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.bookBus: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.cancelBookBus: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.buyBus: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.buyFullBus: return URI_Base + @"App/Bus/Service";
                    case ServerCmd.getBusTicket: return URI_Base + @"App/Bus/Service";


                    // First of three separate blocks that return App/Municipal/Service; the others
                    // start at mcpcheckservice and getsvcregions. All three give the identical
                    // string, so the full list of commands for that address can only be seen by
                    // reading every block. This block holds seven commands.
                    case ServerCmd.getadr: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.setapartment: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getbill: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getbills: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.delapart: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.arhive: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getopinfo: return URI_Base + @"App/Municipal/Service";

                    // p24auth and p24authsms keep an upper-case BANK segment in the literal. That
                    // address differs from the App/OrgSrv/BNK/Service address of the bank_
                    // commands below.
                    case ServerCmd.p24auth: return URI_Base + @"App/BANK/Service"; 
                    case ServerCmd.p24authsms: return URI_Base + @"App/BANK/Service";

                    // The PayServices address is returned by these 19 commands and by four ps2_
                    // commands below. mcpcheckservice and mcppayservice, despite names close to
                    // checkservice and payservice, return the Municipal address instead.
                    case ServerCmd.getmyservices: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.addmyservice: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.delmyservice: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.payservice: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getproviders: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getservicegroups: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getservicesforpaybygrp: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getservicelogo: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getplnsvcbyuser: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.addplnsvc: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.updplnsvc: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.delplnsvc: return URI_Base + @"App/PayServices/Service";
                    // deleteoperation returns the PayServices address, while setoperation and
                    // getoperations return the Accounting address.
                    case ServerCmd.deleteoperation: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getservicesbygrp: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getsvcorgforedit: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getservicesforpaybyregion: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.getpayservicefields: return URI_Base + @"App/PayServices/Service"; 
                    case ServerCmd.getsvcorgforservice: return URI_Base + @"App/PayServices/Service"; 
                    case ServerCmd.checkservice: return URI_Base + @"App/PayServices/Service"; 

                    // These three return App/Municipal/Service, not the PayServices address used
                    // by checkservice and payservice just above.
                    case ServerCmd.mcpcheckservice: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.mcppayservice: return URI_Base + @"App/Municipal/Service"; 
                    case ServerCmd.pay_mcp: return URI_Base + @"App/Municipal/Service";

                    // Four ps2_ commands return the PayServices address, while the three ps2_
                    // comment commands after this block return App/DB/Service, so the ps2_ prefix
                    // alone does not decide the service.
                    case ServerCmd.ps2_getgroups: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.ps2_getgrouplogo: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.ps2_getservices: return URI_Base + @"App/PayServices/Service";
                    case ServerCmd.ps2_getoperstats: return URI_Base + @"App/PayServices/Service";

                    // These three comment commands resolve to the same App/DB/Service string as
                    // geteventlog and the other DB commands.
                    case ServerCmd.ps2_getcomments: return URI_Base + @"App/DB/Service";
                    case ServerCmd.ps2_setcomments: return URI_Base + @"App/DB/Service"; 
                    case ServerCmd.ps2_delcomments: return URI_Base + @"App/DB/Service";

                    // The CityTransport Autocomplete address serves only transportcityes and
                    // querytransportnames.
                    case ServerCmd.transportcityes: return URI_Base + @"App/CityTransport/Autocomplete";
                    case ServerCmd.querytransportnames: return URI_Base + @"App/CityTransport/Autocomplete";

                    // getstreetplaces, getstreets and getplaces use App/CityTransport/Service.
                    // Nine more commands, starting at gettrans, return this same address from a
                    // later block.
                    case ServerCmd.getstreetplaces: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getstreets: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getplaces: return URI_Base + @"App/CityTransport/Service";

                    // All 23 Taxi commands, from gettaxiregisters to gettaxiavailabledrivers,
                    // return App/Taxi/Service. find_taxi and findplace_taxi are separate members
                    // from find and findcity, which go to the Railway and TetrisAero autocomplete
                    // addresses.
                    case ServerCmd.gettaxiregisters: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.find_taxi: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.findplace_taxi: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiaddressbygps: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.addtaxiorder: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiorderstatus: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiorderdrivers: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiorderinfo: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiorderdriverphoto: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiordercarphoto: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.rejectiontaxiorder: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.restarttaxiorder: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.settaxiorderdriver: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiclientinfo: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiloyalcardinfo: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxinoncashcardinfo: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.settaxiorderautosearchdrivers: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiordercalculateonly: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiproviderinfo: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiorderlist: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiorderpaymentconfirmation: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.paytaxi: return URI_Base + @"App/Taxi/Service";
                    case ServerCmd.gettaxiavailabledrivers: return URI_Base + @"App/Taxi/Service";

                    // The seven Salary commands build on ServerURL1 instead of ServerURL, so they
                    // can point at a different base. The lookup and cast run inside each case
                    // rather than being held in a local like URI_Base, so a ServerURL1 value that
                    // is not a string throws only for these seven. ServerURL is still read and
                    // cast first, so its value matters here too. If ServerURL1 is null, the result
                    // is just App/Salary/Service.
                    case ServerCmd.getdata: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";
                    case ServerCmd.setdata: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";
                    case ServerCmd.getstruct: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";
                    case ServerCmd.getperiods: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";
                    case ServerCmd.getpaydocs: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";
                    case ServerCmd.getkey: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";
                    case ServerCmd.getuserid: return (String) Config.Values ["ServerURL1"] + @"App/Salary/Service";

                    // pcsetsession, pckeepalive and geturlcab open the App/PCab/Service group.
                    // Every pc-prefixed command below through pcgetreporthtml returns this same
                    // address, as does geturlcab without the prefix.
                    case ServerCmd.pcsetsession: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pckeepalive: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.geturlcab: return URI_Base + @"App/PCab/Service";
                    
                    // The seventeen commands pcgetpersonorgs to pcgetosvalues. Several have anl
                    // counterparts with the same ending, such as pcgetstginfo and anlgetstginfo,
                    // but those return the Municipal/AnalyticalSystem address.
                    case ServerCmd.pcgetpersonorgs: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetpersoninfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetprkinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetstginfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgeteducationinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetworkbookinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetotpinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetrltotinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetrlinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgettblinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetdatahint: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetprkentry: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetprktext: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetdictsinfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetloginfo: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetmatvalues: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetosvalues: return URI_Base + @"App/PCab/Service";

                    // The inquiry commands plus pcgetrlhospitals and pcgetrltrips, seven in all,
                    // share the same PCab address.
                    case ServerCmd.pcgetinquiriestypes: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetinquiries: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetinquirie: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcaddinquirie: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcdelinquirie: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetrlhospitals: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetrltrips: return URI_Base + @"App/PCab/Service";

                    // Two report commands ending in html. Similarly named report commands in the
                    // Medicine and AnalyticalSystem blocks return their own blocks' addresses.
                    case ServerCmd.pcgetreportslsthtml: return URI_Base + @"App/PCab/Service";
                    case ServerCmd.pcgetreporthtml: return URI_Base + @"App/PCab/Service";

                    // Second CityTransport block: the nine commands from gettrans to getanyroutes
                    // return the same address as getstreetplaces above, so a change to this
                    // service path has to be made in both blocks.
                    case ServerCmd.gettrans: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getstays: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getcarriers: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getroutes: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getstaysroute: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getroutesstay: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.gettransroute: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getmultiroutes: return URI_Base + @"App/CityTransport/Service";
                    case ServerCmd.getanyroutes: return URI_Base + @"App/CityTransport/Service";

                    // The largest Municipal block, 42 commands from getsvcregions to gethousesum,
                    // returns the same App/Municipal/Service string as the getadr and mcp blocks
                    // above.
                    case ServerCmd.getsvcregions: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getdogs: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getsvcorgforregion: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getwcforregion: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getjekforregion: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getwcdogs: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getjekdogs: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getdogbynum: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.adddog: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.deldog: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getdogsext: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getsrvorgs: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getcabdata: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getsrvstreets: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getsrvhouses: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getsrvflats: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getinvoices: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getcabinvoices: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getinvoicesdetail: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getinvoicesdetails: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.recalcinvoice: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getcountervals: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.addcountervals: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.setcountervals: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getextracts: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getextractsfull: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getservproviders: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getservgroups: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getservices: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getstatements: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getclaimtypes: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.gettaskspr: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.addtask: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.gettask: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.deltask: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.gethouses: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getclaim: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.getappeals: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.postappeal: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.gethousebalance: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.gethousebalanceperiod: return URI_Base + @"App/Municipal/Service";
                    case ServerCmd.gethousesum: return URI_Base + @"App/Municipal/Service";

                    // Four commands reach App/Dispetcher/Service. getlocations here is a different
                    // member from location, which returns the TetrisAero Autocomplete address.
                    case ServerCmd.getsubsystems: return URI_Base + @"App/Dispetcher/Service";
                    case ServerCmd.getlocations: return URI_Base + @"App/Dispetcher/Service";
                    case ServerCmd.getlineworks: return URI_Base + @"App/Dispetcher/Service";
                    case ServerCmd.getworks: return URI_Base + @"App/Dispetcher/Service";

                    // postbritezo returns a fixed absolute address that uses neither ServerURL nor
                    // ServerURL1, so changing configuration never redirects it. The result still
                    // depends on the ServerURL cast at the top succeeding.
                    case ServerCmd.postbritezo: return @"http://selfservice.lender.example/api/v1.0";

                    // The four info commands also return fixed absolute addresses on a single
                    // host, independent of configuration. The three item commands differ only in
                    // one path segment, which matches the last two letters of each command name.
                    // All four end with a slash, unlike the addresses built from configuration
                    // above.
                    case ServerCmd.getinfocache: return @"http://portal.example/uk/info/changelist/";
                    case ServerCmd.getinfoitemen: return @"http://portal.example/en/info/textjson/";
                    case ServerCmd.getinfoitemru: return @"http://portal.example/ru/info/textjson/";
                    case ServerCmd.getinfoitemua: return @"http://portal.example/ua/info/textjson/";

                    // The eleven commands from bank_init to bank_checkpantoservice return the BNK
                    // address nested under App/OrgSrv. It differs from the App/OrgSrv/Service
                    // address of tso and the other commands in that block, so the two groups
                    // cannot be swapped.
                    case ServerCmd.bank_init: return URI_Base + @"App/OrgSrv/BNK/Service"; 
                    case ServerCmd.bank_login: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_getacclist: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_gettranlist: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_getserviceslist: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_getserviceicon: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_savedoc: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_signdoc: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_checkdoc: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_pantoservice: return URI_Base + @"App/OrgSrv/BNK/Service";
                    case ServerCmd.bank_checkpantoservice: return URI_Base + @"App/OrgSrv/BNK/Service";

                    // The 28 commands from patgetcard to gethospitallab share
                    // App/Medicine/Service, including report commands both with and without an
                    // html suffix.
                    case ServerCmd.patgetcard: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.patinsertcard: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.patupdatecard: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.getallstaff: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.getdiagslist: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.getdiagdescription: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalpatients: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalpatientphoto: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalschedule: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalrecorded: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalspec: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalspectime: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalpatientrecorded: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.sethospitalpatientrecorded: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.delhospitalpatientrecorded: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.getstationarycard: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalflurography: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalcancersurvey: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalbcg: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalreportslst: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalreport: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalreportslsthtml: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalreporthtml: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitalillnessesofparents: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitaloperations: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.getinstrumentaldiagnostic: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.getinstrumentaldiagnosticimg: return URI_Base + @"App/Medicine/Service";
                    case ServerCmd.gethospitallab: return URI_Base + @"App/Medicine/Service";

                    // The AnalyticalSystem address starts with the Municipal prefix but is a
                    // separate string. None of the 69 anl commands here share an address with the
                    // App/Municipal/Service commands above.
                    case ServerCmd.anlsetsession: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpersonal: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetanlhb: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetreportslsthtml: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpersonalsubdiv: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpersonallst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpersoninfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgettimesheet: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetstginfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgeteducationinfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetrltotinfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetotpinfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetprkinfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetrlinfo: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetdatahint: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetprkentry: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetprktext: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetrlhospitals: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetrltrips: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpaydebt: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpaydebtsubdiv: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpaydebtlst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpaynalg: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpaynalgsubdiv: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpaynalglst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgettbl: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgettblsubdiv: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgettbllst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetcorps: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetorgtotal: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetorgtotalsubdiv: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetorgtotallst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetorgtotaldolglst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetostotal: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetostotalgrp: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetostotalkof: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetostotalschuch: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetostotalpers: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetostotallst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetcalculations: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetextracts: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetdogs: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpurchases: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpurchasesbyse: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpurchasesbykag: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetdistributiontotal: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetestimatetotal: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetinventorietotal: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetinventorierest: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetinventories: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetinventorycards: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetreportslst: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetreport: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetreporthtml: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetreestr: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlpersonals: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlpersonalscash: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlpersonalscashbyfirm: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlpersonalscashbyfirmpdr: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlpersonalscfg: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlpersonalsregperiod: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlfinances: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlfinancescash: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlfinancescashbyfirm: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlfindpersonals: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetfindspr: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlfindfins: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetpdrhb: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";
                    case ServerCmd.anlgetkga: return URI_Base + @"App/Municipal/AnalyticalSystem/Service";

                    // The eight document commands from getuserdocs to getuserdocpage return
                    // App/Persons/Service.
                    case ServerCmd.getuserdocs: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.getuserdoc: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.adduserdoc: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.upduserdoc: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.deluserdoc: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.setuserdocpage: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.deluserdocpage: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.getuserdocpage: return URI_Base + @"App/Persons/Service";

                    // The eight bid commands, getbidorgs to setbidstt, return the same
                    // App/Persons/Service address, so both Persons blocks share one string.
                    case ServerCmd.getbidorgs: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.getbids: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.getbiddocs: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.savebid: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.delbid: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.submitbid: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.reviewbidstatus: return URI_Base + @"App/Persons/Service";
                    case ServerCmd.setbidstt: return URI_Base + @"App/Persons/Service";

                    // mrkfindbynm and mrkfindbybarcode are the only commands for
                    // App/Market/Service.
                    case ServerCmd.mrkfindbynm: return URI_Base + @"App/Market/Service";
                    case ServerCmd.mrkfindbybarcode: return URI_Base + @"App/Market/Service";

                    // Any enum value without a case, including an integer cast to ServerCmd that
                    // names no member, gets an empty string instead of an exception. Apart from
                    // test with a null base, an empty result is the only sign that a command has
                    // no mapping.
                    default: return String .Empty;
                    }
                }
            }
        }
