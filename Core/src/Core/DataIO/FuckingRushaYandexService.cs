/*
 * Looks up addresses through the Yandex geocoder on a background worker and hands a GeoResponse
 * back on the main thread. The first GetAddress reverse-geocodes a coordinate pair and fills the
 * flat Address, Country, City, Street and Num fields from nested JSON. The second forward-geocodes
 * a free-text name and returns only the deserialized response tree. Both block their worker thread
 * until the HTTP reply arrives, then marshal the callback to the main thread. The remaining
 * classes mirror the JSON layout so JSON.Deserialize can map the "response" object onto them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net;
using Core.ServerIO;
using Core.Common;
using System.Threading;
using System.IO;
using System.Globalization;

namespace Core.DataIO
{
	public class FuckingRushaYandexService
	{
		public static void GetAddress(double latitude, double longitude, Events.Obj callback)
		{
			ActiveThread async = new ActiveThread();
			async.wrk = async.CreateWorker();
			
			// Starts with an empty collection rather than null, so Location returns null instead
			// of throwing if parsing never replaces ret. The completion delegate captures the
			// variable, not its value, so it sees whatever DoWork last assigned.
			GeoResponse ret = new GeoResponse() { geoObjectCollection = new GeoObjectCollection() };
			async.wrk.RunWorkerCompleted = delegate(ActiveThread a) {
				if (callback != null)
					Config.PlatformInfo.InvokeOnMainThread(delegate() {
						callback(ret); 
					}, false);
			};
			async.wrk.DoWork = delegate(ActiveThread a) {
				// EN maps to en_US and RU to ru_RU; every other language falls back to uk_UA.
				string lang = Language.Lang.Current == "EN" ? "en_US" : Language.Lang.Current == "RU" ? "ru_RU" : "uk_UA";
				// The geocoder takes longitude first. Invariant culture keeps the decimal point a
				// dot, so longitude 30.52 and latitude 50.45 become "30.52,50.45" on any device
				// locale.
				string geocode = string.Format("{0},{1}", longitude.ToString(CultureInfo.InvariantCulture), latitude.ToString(CultureInfo.InvariantCulture));
				WebRequest wr = WebRequest.Create(new Uri(string.Format("http://geocode-maps.yandex.ru/1.x/?geocode={0}&format=json&kind=house&results=1&lang={1}", geocode, lang)));
				// The event turns the asynchronous request into a blocking wait, which is
				// acceptable here only because this code runs on the worker thread.
				AutoResetEvent wait = new AutoResetEvent(false);
				IAsyncResult result = wr.BeginGetResponse(new AsyncCallback(ar => wait.Set()), null);
				wait.WaitOne();
				using (HttpWebResponse response = wr.EndGetResponse(result) as HttpWebResponse)
				{
					using (StreamReader stream = new StreamReader(response.GetResponseStream()))
					{
						string data = stream.ReadToEnd();
						try
						{
							ret = (GeoResponse)JSON.Deserialize(JSON.Parse(data)["response"], typeof(GeoResponse));
							// Address starts as the object's display name and is overwritten below
							// only when a street and a house number are both present.
							ret.Address = (string)JSON.Deserialize(JSON.Parse(data)["response"]["GeoObjectCollection"]["featureMember"][0]["GeoObject"]["name"], typeof(string));
							ret.Country = (string)JSON.Deserialize(JSON.Parse(data)["response"]["GeoObjectCollection"]["featureMember"][0]["GeoObject"]["metaDataProperty"]["GeocoderMetaData"]["AddressDetails"]["Country"]["CountryName"], typeof(string));
							// The lookups run in order, so an exception from any missing key stops
							// the rest while keeping the fields already set.
							ret.City = (string)JSON.Deserialize(JSON.Parse(data)["response"]["GeoObjectCollection"]["featureMember"][0]["GeoObject"]["metaDataProperty"]["GeocoderMetaData"]["AddressDetails"]["Country"]["AdministrativeArea"]["AdministrativeAreaName"], typeof(string));
							ret.Street = (string)JSON.Deserialize(JSON.Parse(data)["response"]["GeoObjectCollection"]["featureMember"][0]["GeoObject"]["metaDataProperty"]["GeocoderMetaData"]["AddressDetails"]["Country"]["AdministrativeArea"]["SubAdministrativeArea"]["Locality"]["Thoroughfare"]["ThoroughfareName"], typeof(string));
							ret.Num = (string)JSON.Deserialize(JSON.Parse(data)["response"]["GeoObjectCollection"]["featureMember"][0]["GeoObject"]["metaDataProperty"]["GeocoderMetaData"]["AddressDetails"]["Country"]["AdministrativeArea"]["SubAdministrativeArea"]["Locality"]["Thoroughfare"]["Premise"]["PremiseNumber"], typeof(string));
							// For example, Street "Main St" and Num "5" give Address "Main St, 5".
							if (!string.IsNullOrWhiteSpace(ret.Street) && !string.IsNullOrWhiteSpace(ret.Num))
								ret.Address = ret.Street + ", " + ret.Num;
						}
						catch(Exception ex)
						{
							Logger.LogError("FuckingRushaYandexService.GetAddress", ex.Message);
						}
					}
				}
			};
			async.wrk.RunWorkerAsync();
		}

		public static void GetAddress(string name, Events.Obj callback)
		{
			// Stays null unless the response is parsed, so the callback must accept null.
			GeoResponse ret = null;
			ActiveThread async = new ActiveThread();
			async.wrk = async.CreateWorker();
			async.wrk.RunWorkerCompleted = delegate(ActiveThread a) {
				if (callback != null)
					Config.PlatformInfo.InvokeOnMainThread(delegate() {
						callback(ret); 
					}, false);
			};
			async.wrk.DoWork = delegate(ActiveThread a) {
				string addr = name;
				// The name is placed into the query as given, and the language is always uk_UA
				// here.
				WebRequest wr = WebRequest.Create(new Uri(string.Format("http://geocode-maps.yandex.ru/1.x/?lang=uk_UA&format=json&geocode={0}", addr)));
				AutoResetEvent wait = new AutoResetEvent(false);
				IAsyncResult result = wr.BeginGetResponse(new AsyncCallback (ar => wait.Set()), null);
				wait.WaitOne();
				using (HttpWebResponse response = wr.EndGetResponse(result) as HttpWebResponse)
				{
					using (StreamReader stream = new StreamReader(response.GetResponseStream()))
					{
						string data = stream.ReadToEnd();
						ret = (GeoResponse)JSON.Deserialize(JSON.Parse(data)["response"], typeof(GeoResponse));
						return;
					}
				}
			};
			async.wrk.RunWorkerAsync();
		}
	}

	public class GeoResponse
	{
		public string Address { get; set; }

		public string City { get; set; }

		public string Country { get; set; }

		public string Street { get; set; }

		public string Num { get; set; }
		
		/// <summary>
		/// Returns the point of the first feature only, or null when the list is null or empty.
		/// </summary>
		public GeoPoint Location 
		{ 
			get { return geoObjectCollection.featureMember == null || geoObjectCollection.featureMember.Count == 0 ? null : geoObjectCollection.featureMember[0].GeoObject.Point; }
		}

		public GeoObjectCollection geoObjectCollection;
		public Object Attribution;
	}

	public class GeoObjectCollection
	{
		public MetaDataProperty metaDataProperty;
		public List<FeatureMember> featureMember;
	}

	public class MetaDataProperty
	{
		public GeocoderResponseMetaData_ GeocoderResponseMetaData;
	}

	public class GeocoderResponseMetaData_
	{
		public string request;
		public string found;
		public string results;
	}

	public class FeatureMember
	{
		public GeoObject_ GeoObject;
	}

	public class GeoObject_
	{
		public MetaDataProperty2 metaDataProperty;
		public string description;
		public string name;
		public object boundedBy;
		public GeoPoint Point;
	}

	public class MetaDataProperty2
	{
		/// <summary>
		/// Kept untyped; the reverse lookup reads its fields by JSON path instead.
		/// </summary>
		public object GeocoderMetaData;
	}

	public class GeoPoint
	{
		/// <summary>
		/// Holds longitude then latitude separated by a space, so "30.52 50.45" gives Lon 30.52 and
		/// Lat 50.45.
		/// </summary>
		public string pos;
		/// <summary>
		/// Both getters are computed from pos on every read and excluded from JSON so they never
		/// round-trip as separate fields.
		/// </summary>
		[JsonIgnore]
		public float Lon { get { return float.Parse(pos.Split(' ')[0], CultureInfo.InvariantCulture); } }

		[JsonIgnore]
		public float Lat { get { return float.Parse(pos.Split(' ')[1], CultureInfo.InvariantCulture); } }
	}
}
