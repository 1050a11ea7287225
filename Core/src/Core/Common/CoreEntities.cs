/*
 * Declares shared enums that other code stores, sends or compares by number. They name kinds of
 * stored records, server commands, login modes, database open and table-creation options,
 * key-usage bits and key container formats. The file also holds one interface, one small struct
 * and one callback delegate. There is no executable logic, so the numbers are the contract:
 * changing a value, or the order of an implicitly numbered enum, changes what stored data and
 * messages mean. Several enums give one number two or more names, which affects switch statements
 * and ToString.
 */
using System;

using Core;
using Core.Common;
using Core.DataIO;
using Core.ServerIO;

namespace Core.Common
{
	/// <summary>
	/// SYS is 0, so an unset field of this type reads as SYS.
	/// </summary>
	public enum TRoleType { SYS = 0, ORG = 1 };

	/// <summary>
	/// CERT, LOGIN and DEFAULT are aliases of Cert (0), Login (1) and Demo (-1), so each of these
	/// numbers has two names. Parsing either name gives the same value, and .NET does not specify
	/// which name ToString returns for a shared number. Demo is -1, but default(AuthType) is 0,
	/// which is Cert.
	/// </summary>
	public enum AuthType { Cert = 0, Login = 1, Demo = -1, CERT = Cert, LOGIN = Login, DEFAULT = Demo }
}

namespace Core
{
	#region enumerations

	/// <summary>
	/// Numbers are explicit and grouped by area: travel requests 3–19, histories and favourites
	/// 101–116, user data, and blocks of a thousand from 1000 up. Declaration order carries no
	/// meaning, and a new member needs a number no other member uses, since two members with one
	/// number are the same value.
	/// </summary>
	public enum StoreType
	{
		#region Общие
		Unknown = 0,
		#endregion

		#region Запросы на покупку билетов
		AviaReqwest = 3,
		AviaTicket = 4,
		AviaHistory = 101,


		RailwayReqwest = 5,
		RailwayTicket = 6,
        RailwayTicketWait = 7,

        RailwayHistory = 102,


        BussReqwest = 18,
        BussTicket = 19,
        BussHistory = 103,


		DiscountCard = 12,

		TaxiOrderHistory = 104,
		TransportHistory = 105,
		TaxiFavorite = 106,
		PublicTransportFavoriteRoute = 107,
		PublicTransportHistorySearch = 108,
		LastAddresses = 109,
		AllTransportHistorySearch = 110,
		AvtoTransportHistorySearch = 111,
		AvtoTransportHistoryItem = 112,
		AvtoCarItem = 113,
		AvtoCostsRemind = 114,
		ObjectFinOperationRemind = 115,
		ObjectFinOperationStore = 116,
		#endregion

        #region Данные пользователя
		FamilyData = 8,
		Documents = 9,
		Photos = 10,

		Passangers = 16,
		PassangersMedoc = 17,

		PersonalData = 50,
		AddressData = 51,


		DocumentMyCar = 200,
		DocumentWarehouse = 201,
		DriverLicense = 202,
		MedicalCertificate = 203,
		DriverPassport = 204,
		MedCarta = 205,

        #endregion

        #region общие справочники Харьков

        // общие справочники
        HBCountry = 501, 
		HBBanks = 502, 
		HBServiceOrgs = 503,
		#endregion

		#region Справочники ЗРП
		ZrpVONCH = 1000,
		ZrpVOUTR = 1001,
		#endregion

        #region Справочники ПС

		HBDepart = 1002,
		HBPost = 1003,
		HBSpSost = 1004,
		HBFopriv = 1005,
		HBChev = 1006,
		HBGraphic = 1007,
		HBIndPrices = 1008,

		PhisPerson = 1009,

		#endregion

        #region Фин. Функц. ПС

		PCSession = 2000,
		PCAddress = 2001,
		PCGeneralInfo = 2002,
		PCPrkInfo = 2003,
		PCStag = 2004,
		PCEducation = 2005,
		PCWorkbook = 2006,
		PCVacation = 2007,
		PCRlTotal = 2008,
		PCRl = 2009,
		PCTabel = 2010,
		PCLog = 2011,
		PCApplication = 2012,
		PCOrgsInfo = 2013,

		PCSimpleDict = 2099,

		#endregion

        #region ОСАГО

		AUOrgIsdurance = 3000,
		AUOrgEvacuator = 3001,
		AUOrgLawyer = 3002,
		AUOrgLockOpen = 3003,
		AUInsurance = 3004,
		AUCategory = 3005,
		AUServices = 3006,
		AUCarPassport = 3007,

		AUFuel = 3008,
		AUAZS = 3009,
		AUCar = 3010,

		#endregion

        #region ЭЦП

		ECPRequestItem = 4000,
		ECPRequestData = 4001,
		ECPHBSuer = 4002,

		#endregion

        #region ЖКХ

		KPDogovor = 5000,
		KPPeople = 5001,
		KPMeters = 5002,
		KPMetDetail = 5003,
		KPSubsid = 5004,
		KPCharges = 5005,
		/// <summary>
		/// 5051 is declared between 5005 and 5006; only the explicit number counts, so its place in
		/// the list changes nothing.
		/// </summary>
		KPChargDetails = 5051,
		KPPayments = 5006,
		KPPilga = 5007,

		#endregion

        #region Мед. учреждения

		KMNServiceProv = 6001,
		KMNServiceGrp = 6002,
		KMNService = 6003,

		KMNStatement = 6004,
		KMNRegions = 6005,
		KMNServOrgs61 = 6006,
		KMNServOrgs62 = 6007,
		KMNTaskSpr = 6008,
		KMNSubsystem = 6009,
		KMNLocation = 6010,
		KMNLinework = 6011,
		KMNWorks = 6012,

		KMNPlaces = 6013,
		KMNProfiles = 6014,
		KMNAnalitics = 6015,

		#endregion

        #region Трансп

		RouteStore = 7000,
		RouteFavorite = 7001,
		SearchTransportStore = 7002,
		AddressFavorite = 7003,
		TripRouteStore = 7004,
		FavoriteSearchTransportStore = 7005,
		ETickets = 7006,

		#endregion

        #region Витрина товаров

		WCUserInfo = 8000,
		WCPickCategories = 8001,
		WCPickWares = 8002,
		WCPromoDetails = 8003,
		WCWaresInfo = 8004,
		WCWaresReceipt = 8005,
		#endregion

        #region Банкинг
		BNKContract = 9000,
		BNKContType = 9001,
		BNKAccounts = 9002,
		BNKTranList = 9003,
		BNKDocument = 9004,
		BNKAttachement = 9005,
		BNKProduct = 9006,
		BNKFavorites = 9007,
		BNKServices = 9008,
		BNKBankList = 9009,
		BNKDeposites = 9010,
		BNKLoans = 9011,
		BNKDepoTrans = 9012,
		BNKCredTrans = 9013,
		BNKCorrespondent = 9014,
		BNKHBBank = 9015,
        BNKAllAccounts = 1016,

		BNKCache = 9099,
		BNKRegRequest = 9100,
		BNKAccRegRequest = 9101,
		#endregion

        #region Платежный сервер

		PS2Comments = 10000,
		PS2Favorites = 10001,

		PS2PlnOper = 10002,
		PS2Planned = 10003,

		PS2AnaliticSettings = 10099,
		#endregion

        #region Мобильный финансист

		MFJournal = 11000,
		MFAccounts = 11001,
		MFAccTypes = 11002,
		MFSrcItems = 11003,
		MFJrnTotal = 11004,

		MFSvcGroups = 11005,
		MFServices = 11006,
		MFCurrency = 11007,
		MFBanks = 11008,
		MFProviders = 11009,

		#endregion

        #region Страхование гражданской ответсвенности

		CPASRequest = 12000,
		#endregion

        #region Сервер push сообщений

		/// <summary>
		/// PERSSettings is the only negative member, and SETTINGS further down is another name for
		/// this same -64000.
		/// </summary>
		PERSSettings = -64000,
		#endregion

        #region POSTerminal
		POSTerminalCheck = 12100,
		POSTerminalMyCheck = 12101,
		POSTerminalZFORM = 12102,
		POSTerminalNomenclature = 12103,
		/// <summary>
		/// The six members from here on are aliases, not new values. 12100 is also TaxServiceCheck;
		/// 12102 is also POSTerminalZForm and TaxServiceZform; 12103 is also POSTerminalWares and
		/// TaxServiceCheckRow. A switch cannot hold separate case labels for two aliases of one
		/// number, because they are the same constant.
		/// </summary>
		POSTerminalZForm = POSTerminalZFORM,
		POSTerminalWares = POSTerminalNomenclature,
		TaxServiceCheck = POSTerminalCheck,
		TaxServiceCheckRow = POSTerminalNomenclature,
		TaxServiceZform = POSTerminalZFORM,
		SETTINGS = PERSSettings,
		#endregion
	}

	#endregion
}

namespace Core.DataIO
{
	/// <summary>
	/// Members are numbered implicitly 0, 1, 2, so an uninitialized field of this type reads as
	/// Insert.
	/// </summary>
	public enum NotifyTableChangedAction
	{
		Insert,
		Update,
		Delete
	}

	/// <summary>
	/// Implementers hand out a StoreItem through a read-only property; the interface says nothing
	/// about when that item is created or whether it can be null.
	/// </summary>
	public interface IStorebel
	{
		StoreItem Item { get; }
	}

	/// <summary>
	/// The protection members are counted values 1 to 4 in the 0x00F00000 nibble, not independent
	/// bits. ProtectionCompleteUntilFirstUserAuthentication (0x300000) equals ProtectionComplete |
	/// ProtectionCompleteUnlessOpen, so HasFlag(ProtectionComplete) is true for it. Read that group
	/// by masking those bits and comparing for equality; the access, create, mutex and cache
	/// members are single bits.
	/// </summary>
	[Flags]
	public enum SQLiteOpenFlags
	{
		ReadOnly = 1,
		ReadWrite = 2,
		Create = 4,
		NoMutex = 0x8000,
		FullMutex = 0x10000,
		SharedCache = 0x20000,
		PrivateCache = 0x40000,
		ProtectionComplete = 0x00100000,
		ProtectionCompleteUnlessOpen = 0x00200000,
		ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
		ProtectionNone = 0x00400000
	}

	/// <summary>
	/// AllImplicit (0x3) is ImplicitPK | ImplicitIndex, so HasFlag(AllImplicit) is true only when
	/// both bits are set. None is 0, and HasFlag(None) is true for every value.
	/// </summary>
	[Flags]
	public enum CreateFlags
	{
		None = 0x0,
		ImplicitPK = 0x1,
		ImplicitIndex = 0x2,
		AllImplicit = 0x3,
		AutoIncPK = 0x4,
		FullTextSearch3 = 0x100,
		FullTextSearch4 = 0x200
	}

	public enum IconCacheKind
	{
		PS2Group,
		PS2Service
	}
}

namespace Core.ServerIO
{
	public enum ClientMsgType
	{
		TextMessage = 0,
		FinishPayDelay = 1
	}

	/// <summary>
	/// notcrypt is 0, so an unset value selects notcrypt.
	/// </summary>
	public enum EncryptRequestType
	{
		notcrypt = 0,
		zcrypt = 1,
		scrypt = 2
	}

	#region Server Command enum
	/// <summary>
	/// Implicit numbering makes UserCanceled 0, so default(ErrorLevel) is UserCanceled rather than
	/// one of the error kinds. Inserting a member shifts the numbers of all members after it.
	/// </summary>
	public enum ErrorLevel
	{
		UserCanceled,

		Internal,

		ServerInternal,
		ServerExternal
	}

	/// <summary>
	/// Only none and test have explicit values. Every later member is the previous one plus one, so
	/// inserting, removing or reordering a member shifts the number of every member after it. A
	/// stored or sent number would then name a different command, while the names stay the same.
	/// </summary>
	public enum ServerCmd
	{
		/// <summary>
		/// none is -1, but default(ServerCmd) is 0, which is test, so an unset command field reads
		/// as test, not none.
		/// </summary>
		none = -1,
		test = 0,

		// Get Server Org Info
		tso,
		/// <summary>
		/// Counting on from test = 0 gives tso 1, orginfo 2, getonlysoinfo 3, getallptncats 4 and
		/// auth_el 5. Comments and #region lines neither restart nor skip the count.
		/// </summary>
		orginfo,
		getonlysoinfo,

		// запросить категории платежей,
		getallptncats,

		// авторизация, запросить остаток по счету, Пополнить счет, Получить выписку
		auth_el, getbalans_el, pay_el,
		getaccounts, getaccountsex,
		getoperations, getmonthoperationstotal, getoperationrstwithplan, getmainjournaloperations,
		getlpannedoperations, addplannedoperations, getmissedplan, setplannedoperation, mergeplannedoperations,

		// Предоставленные услуги
		getmyservices, addmyservice, delmyservice,

		// оплата
		payservice,
		ipay_confirm, getpayarch, getpayanlyearoperation, getpayanlmonoperation, getpayanlmonsvcoperation,
		getpayminmaxdate, getincoperationrst, payincsvcoperationcash, getwaitterminaloperations,
		setoperation, gethb, geteventlog, cleareventlog, getpaysrctypes, getpayacctypes, gettarifs, setuseracnt,
		upduseracnt, setuseracntex, closeuseracnt, deluseracnt, getuseracnt, getuseracntsrv, getuseracntsrvex,
		getuserprvacnt,

		// Партнёры услуг – запросить атрибуты интегратора, суммарная статистика, список агентов,текущие тарифы
		getpartner, getpartnersum, getpartnerwokers, getpartnertarif,

		// объявления
		getnote,

		// партнер имеет возможность просмотреть детализированную 
		// информацию по зарегистрированным агентам.
		getpartnerdetail, getpartneroffice, getpartnerfinresult,

		// Доп сервера и методы
		gethbname, gethbsurname, getserviceregions, recallteluser, confirmteluser, getproviders,

		// Регистрация, авторизация, смена пароля, восстановление пароля
		cert, registration, registrationmob, forgotpass, recallpassword, recallpasswordmob, confirmpasswordmob,

		config, countries, cashcatlist, findtransport,
		gettemplate, sendsms, getpassrule, getpassregex, getpasstools,

		addDefLogin, delDefLogin, getDefLogins, getbanks, getexchange, getsvcgrps, reqcmp,

		// Работа разных клиентов одной учетки
		setSession, setuser, setPassword, syncStore, keepAlive,
		sendmail, senderror,

		#region Универсальный сервер
		ytsStore, ytsStoreMany,
		ytsUpdate,
		ytsRetrieveByDt, ytsRetrieveByID, ytsRetrieveByIDs,
		ytsDropByID, ytsDropByIDs, ytDropAllType, ytDropAll,
		#endregion

		#region АвиаБилет
		find,
		#endregion

		#region ЖелДорБилет
		trains_full, prices,
		places, places_full,
		reserve_full, book_full, reservebook_full,
		reserv_cancel, pay_full, cancel_full,
		railstationlocation,
		return_confirm, get_ticket,
		#endregion

		#region Автобусные перевозки

		query, location, search,
		rules, book, validair,
		book_cancel, bay_flight, bay_cancel,
		getAviaTicket,

		// работа с автовокзалом
		findcity, findbussstations, cities, busses,
		seats, bookBus, cancelBookBus, buyBus, buyFullBus, getBusTicket,
		#endregion

		#region ЯндексТакси
		getadr, setapartment, getbill, getbills, delapart, arhive,

		getopinfo,

		#endregion

		#region P24
		p24auth, p24authsms, getservicegroups, getservicesforpaybygrp, getsvcforpaybygrp, getservicelogo,
		getplnsvcbyuser, addplnsvc, updplnsvc, delplnsvc, deleteoperation,
		mcpcheckservice, mcppayservice,
		pay_mcp, getservicesbygrp, getoperationobjs, getsvcorgforedit,
		getservicesforpaybyregion,
		ps2_getgroups, ps2_getgrouplogo, ps2_getservices, ps2_getoperstats, getpayservicefields,
		getsvcorgforservice, checkservice,
		ps2_getcomments, ps2_setcomments, ps2_delcomments,
		#endregion

		#region ОнлайнБилет
		transportcityes, gettaxiregisters,
		querytransportnames, getstreetplaces, getstreets, getplaces, find_taxi, findplace_taxi,
		gettaxiaddressbygps, addtaxiorder, gettaxiorderstatus, gettaxiorderdrivers,
		gettaxiorderinfo, gettaxiorderdriverphoto, gettaxiordercarphoto, rejectiontaxiorder,
		restarttaxiorder, settaxiorderdriver, gettaxiclientinfo, gettaxiloyalcardinfo, gettaxinoncashcardinfo,
		settaxiorderautosearchdrivers, gettaxiordercalculateonly, gettaxiproviderinfo, gettaxiorderlist,
		gettaxiorderpaymentconfirmation, paytaxi, gettaxiavailabledrivers,
		#endregion

		#region PC2
		getdata, setdata, getstruct, getperiods, getpaydocs, getkey, getuserid, pcsetsession, pckeepalive, geturlcab,
		pcgetpersonorgs, pcgetpersoninfo,
		pcgetprkinfo, pcgetstginfo, pcgeteducationinfo, pcgetworkbookinfo, pcgetotpinfo,
		pcgetrltotinfo, pcgetrlinfo, pcgettblinfo, pcgetdatahint, pcgetprkentry, pcgetprktext,
		pcgetdictsinfo,
		pcgetloginfo,
		pcgetmatvalues, pcgetosvalues,
		pcgetinquiriestypes, pcgetinquiries, pcgetinquirie, pcaddinquirie, pcdelinquirie,

		pcgetrlhospitals, pcgetrltrips,

		pcgetreportslsthtml, pcgetreporthtml,
		#endregion

		#region Электронно-цифровая подпись
		certreq, getcertbyid, editcert, updatecertsign, gethbsuer,
		#endregion

		#region ЖКХ 
		gettrans, getstays, getcarriers, getroutes, getstaysroute, getroutesstay,
		gettransroute, getmultiroutes, getanyroutes,

		getsvcregions, getdogs, getsvcorgforregion, getwcforregion, getjekforregion,
		getwcdogs, getjekdogs, getdogbynum,
		adddog, deldog, getdogsext,
		getsrvorgs,
		getcabdata,
		getsrvstreets, getsrvhouses, getsrvflats,
		getinvoices, getcabinvoices,
		getinvoicesdetail, getinvoicesdetails, recalcinvoice,
		getcountervals, addcountervals, setcountervals,
		getextracts, getextractsfull,
		getservproviders, getservgroups, getservsubgroups, getservices,
		getstatements, getclaimtypes, gettaskspr, addtask, gettask, deltask, gethouses, getclaim,
		getappeals, postappeal, getsubsystems, getlocations, getlineworks, getworks,

		gethousebalance, gethousebalanceperiod, gethousesum, postwelcash,
		#endregion

		#region InfoCache
		getinfocache, getinfoitemru, getinfoitemua, getinfoitemen,
		#endregion

		#region Банкинг
		bank_init, bank_login, bank_getacclist, bank_gettranlist, bank_getserviceslist,
		bank_getserviceicon,
		bank_savedoc, bank_signdoc, bank_checkdoc,
		bank_pantoservice, bank_checkpantoservice, getprvs, getprvbankbranches, getprvaccounts, getprvaccountstate, getprvaccountstates,
		getprvaccountrequisites, getprvaccountallowed, openprvaccount,
		checkprvdocumentstatus,
		getprvdeposits, getprvdepositstate,
		getprvdepositproperties, getprvdepositallowed, openprvdeposit,
		getprvcredits, getprvcreditstate, getprvcreditproperties, getprvcreditpaymentschedule, payprv,
		regprvaccount, getprvprofile,

		gethbkoatuu, gethbcountries, getkoatuuobl, getkoatuuoblreg, getkoatuuoblcity, getkoatuuoblstlm, getkoatuustlm, registerclientrequest, getmyrequests,

		getprvaccountstatestr,

		getprvservicesforpay,

		#endregion

		#region ЭМК
		patgetcard, patinsertcard, patupdatecard,
		getallstaff,

		getdiagslist, getdiagdescription,

		// CheckIn
		gethospitalpatients, gethospitalpatientphoto, gethospitalschedule,
		gethospitalrecorded, gethospitalspec, gethospitalspectime,
		gethospitalpatientrecorded, sethospitalpatientrecorded, delhospitalpatientrecorded,

		// МедКарта
		getstationarycard, gethospitalflurography, gethospitalcancersurvey, gethospitalbcg,

		gethospitalreportslst, gethospitalreport, gethospitalreportslsthtml, gethospitalreporthtml,

		gethospitalillnessesofparents, gethospitaloperations, getinstrumentaldiagnostic, getinstrumentaldiagnosticimg,
		gethospitallab,
		#endregion

		#region Аналитика Кадры
		anlsetsession, anlgetpersonal, anlgetanlhb,

		anlgetreportslsthtml, anlgetpersonalsubdiv,

		anlgetpersonallst, anlgetpersoninfo,
		anlgettimesheet, anlgetstginfo, anlgeteducationinfo, anlgetrltotinfo, anlgetotpinfo, anlgetprkinfo, anlgetrlinfo,
		anlgetdatahint, anlgetprkentry, anlgetprktext,

		anlgetrlhospitals, anlgetrltrips,
		#endregion

		#region Аналитика Бух
		anlgetpaydebt, anlgetpaydebtsubdiv, anlgetpaydebtlst, anlgetpaynalg, anlgetpaynalgsubdiv, anlgetpaynalglst,
		anlgettbl, anlgettblsubdiv, anlgettbllst,

		anlgetcorps, anlgetorgtotal, anlgetorgtotalsubdiv, anlgetorgtotallst, anlgetorgtotaldolglst,
		anlgetostotal, anlgetostotalgrp, anlgetostotalkof, anlgetostotalschuch, anlgetostotalpers, anlgetostotallst,

		anlgetcalculations, anlgetextracts, anlgetdogs,

		anlgetpurchases, anlgetpurchasesbyse, anlgetpurchasesbykag, anlgetdistributiontotal, anlgetestimatetotal,

		anlgetinventorietotal, anlgetinventorierest, anlgetinventories, anlgetinventorycards,
		#endregion

		#region Аналитика Общее
		anlgetreportslst, anlgetreport, anlgetreporthtml,
		anlgetreestr,
		#endregion

		#region Аналитика Заработная плата
		anlpersonals, anlpersonalscash, anlpersonalscashbyfirm, anlpersonalscashbyfirmpdr, anlpersonalscfg,
		anlpersonalsregperiod,
		anlfinances, anlfinancescash, anlfinancescashbyfirm,
		anlfindpersonals, anlgetfindspr, anlgetvogrpspr,
		anlfindfins, anlgetpdrhb, anlgetkga,
		#endregion

		#region Каб.Онлайн
		getuserdocs,

		getuserdoc,
		adduserdoc,
		upduserdoc,

		deluserdoc,

		setuserdocpage,
		deluserdocpage,

		getuserdocpage,

		getbidorgs,
		getbids,
		getbiddocs,

		savebid, delbid,

		submitbid,
		reviewbidstatus,

		setbidstt,
		#endregion

		#region Код турпоездок

		mrkfindbynm,
		#endregion

		/// <summary>
		/// These three members sit outside any region but still take the next numbers after
		/// mrkfindbynm. Appending a new command after PCMsg is what leaves every existing number
		/// unchanged.
		/// </summary>
		mrkfindbybarcode,
		postbritezo,
		PCMsg,
	}
	#endregion
}

namespace CryptoIO
{
	#region Работа с ключом
	/// <summary>
	/// Each usage is a separate bit, so usages combine with |. Without [Flags], though, a
	/// combination prints as a number: enKuDigitalSignature | enKuNonRepudiation is 0xC0, and its
	/// ToString gives "192". enKuDecipherOnly sits at 0x8000, outside the low byte that holds the
	/// other bits, and enKuNone is 0.
	/// </summary>
	public enum TenKeyUsage
	{
		enKuNone = 0,

		enKuDecipherOnly = 0x8000,
		enKuEncipherOnly = 0x1,
		enKuCRLSign = 0x2,
		enKuKeyCertSign = 0x4,
		enKuKeyAgreement = 0x8,
		enKuDataEncipherment = 0x10,
		enKuKeyEncipherment = 0x20,
		enKuNonRepudiation = 0x40,
		enKuDigitalSignature = 0x80,
		enKuUnknown = 0x100
	};

	/// <summary>
	/// pkZS2 is another name for pkQLB (0). pkJKS is 4, after pkUnknown (3), so pkUnknown is not
	/// the highest value, and a test such as value &gt;= pkUnknown also matches pkJKS.
	/// </summary>
	public enum pkContainerType
	{
		pkQLB = 0,
		pkBZ = 1,
		pkASN = 2,
		pkUnknown = 3,
		pkZS2 = pkQLB,
		pkJKS = 4
	};

	#endregion
}

namespace Core.CryptoIO
{
	/// <summary>
	/// A value type with four public 32-bit unsigned fields and internal access. Assignment copies
	/// all four fields, and default leaves each at zero.
	/// </summary>
	struct ABCDStruct
	{
		public uint A;
		public uint B;
		public uint C;
		public uint D;
	};
}

namespace Core
{
	/// <summary>
	/// pdf is 0 and html is 1, so an unset value means pdf.
	/// </summary>
	public enum eDocType
	{
		pdf,
		html
	}

	/// <summary>
	/// Handlers get an error flag, a byte array and a separate int count. Nothing in the signature
	/// ties that count to the array's Length.
	/// </summary>
	public delegate void TaxiClientDelegate(bool errors, byte[] buffer, int bufferSize);
}
