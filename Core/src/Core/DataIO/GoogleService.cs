/*
 * Forward and reverse geocoding through the Google Geocoding JSON API, each run on a background
 * worker created by ActiveThread. Each method first assigns the completion handler and the work
 * handler, then starts the worker. The work handler builds a request URL and waits for the
 * asynchronous web request to finish. It then parses the "results" array into GooogleGeoResult
 * objects. The first result goes into a captured local, which the completion handler passes to the
 * callback through InvokeOnMainThread.
 */
using System;
using System.IO;
using System.Net;
using Core.ServerIO;
using System.Threading;
using Core.Common;
using System.Collections.Generic;
using System.Globalization;

namespace Core.DataIO
{
	/// <summary>
	/// Geocoding against the Google service. Each callback receives the first result, or null, on
	/// the main thread.
	/// </summary>
	public static class GoogleService
	{
		/// <summary>
		/// Sent as the key query parameter; only Geocode adds it to its URL.
		/// </summary>
		private static string apiKeyByDirections = "YOUR_GOOGLE_API_KEY";

		public static void Geocode(string address, Events.Obj callback)
		{
			// Both delegates capture this local: DoWork writes it and RunWorkerCompleted reads it,
			// so the callback gets null unless a result was parsed.
			GooogleGeoResult ret = null;
			ActiveThread async = new ActiveThread();
			async.wrk = async.CreateWorker();
			async.wrk.RunWorkerCompleted = delegate(ActiveThread a) {
				if (callback != null)
					Config.PlatformInfo.InvokeOnMainThread(delegate() { callback(ret); }, false);
			};
			async.wrk.DoWork = delegate(ActiveThread a) {
				// The language here is fixed to uk, while ReverseGeocode derives it from the
				// current language.
				string url = string.Format("https://maps.googleapis.com/maps/api/geocode/json?&address={0}&language=uk&key={1}", address, apiKeyByDirections);
				WebRequest wr = WebRequest.Create(new Uri(url));
				AutoResetEvent wait = new AutoResetEvent(false);
				// The callback only signals the event; EndGetResponse below collects the response
				// on this worker thread.
				IAsyncResult result = wr.BeginGetResponse(new AsyncCallback(ar => { wait.Set(); }), null);
				// Blocks the worker until the response arrives, so the request behaves
				// synchronously inside DoWork.
				wait.WaitOne();
				using (HttpWebResponse response = wr.EndGetResponse(result) as HttpWebResponse)
				{
					using (StreamReader stream = new StreamReader(response.GetResponseStream()))
					{
						// JSON fields bind by name, so the member names in GooogleGeoResult have
						// to match the response keys.
						List<GooogleGeoResult> ggr = (List<GooogleGeoResult>)JSON.Deserialize(JSON.Parse(stream.ReadToEnd())["results"], typeof(List<GooogleGeoResult>));
						// An empty or missing results list leaves ret null.
						if (ggr != null && ggr.Count > 0)
						{
							ret = ggr[0];
							// Copies the API's spelling formatted_address into formated_address,
							// so callers reading either field get the same text.
							ret.formated_address = ret.formatted_address;
						}
						return;
					}
				}
			};
			// Starts the worker; Geocode returns without waiting for the response.
			async.wrk.RunWorkerAsync();
		}

		/// <summary>
		/// Same flow as Geocode, with the query built from coordinates instead of an address.
		/// </summary>
		public static void ReverseGeocode(double latitude, double longitude, Events.Obj callback)
		{
			GooogleGeoResult ret = null;
			ActiveThread async = new ActiveThread();
			async.wrk = async.CreateWorker();
			async.wrk.RunWorkerCompleted = delegate(ActiveThread a) {
				if (callback != null)
					Config.PlatformInfo.InvokeOnMainThread(delegate() { callback(ret); }, false);
			};
			async.wrk.DoWork = delegate(ActiveThread a) {
				// Google takes latitude first. N6 gives six decimals, for example
				// "50.450000,30.520000". Coordinates never reach 1000, so N adds no group
				// separators.
				string coors = latitude.ToString("N6", CultureInfo.InvariantCulture) + "," + longitude.ToString("N6", CultureInfo.InvariantCulture);
				// UA becomes uk. Other codes are sent lower-cased, for example EN becomes en.
				string url = string.Format("https://maps.googleapis.com/maps/api/geocode/json?&latlng={0}&language=" + (Language.Lang.Current == "UA" ? "uk" : Language.Lang.Current.ToLower()), coors);
				WebRequest wr = WebRequest.Create(new Uri(url));
				AutoResetEvent wait = new AutoResetEvent(false);
				IAsyncResult result = wr.BeginGetResponse(new AsyncCallback(ar => { wait.Set(); }), null);
				wait.WaitOne();
				using (HttpWebResponse response = wr.EndGetResponse(result) as HttpWebResponse)
				{
					using (StreamReader stream = new StreamReader(response.GetResponseStream()))
					{
						List<GooogleGeoResult> ggr = (List<GooogleGeoResult>)JSON.Deserialize(JSON.Parse(stream.ReadToEnd())["results"], typeof(List<GooogleGeoResult>));
						if (ggr != null && ggr.Count > 0)
						{
							ret = ggr[0];
							ret.formated_address = ret.formatted_address;
						}
						return;
					}
				}
			};
			async.wrk.RunWorkerAsync();
		}
	}

	/// <summary>
	/// Holds one element of the results array, filled by JSON from the response.
	/// </summary>
	public class GooogleGeoResult
	{
		public List<GoogleAddressComponent> address_components;
		public string formated_address;
		public string formatted_address;
		public GoogleGeometry geometry;
	}

	public class GoogleAddressComponent
	{
		public string long_name;
		public string short_name;
		public List<string> types;
	}

	public class GoogleLocation
	{
		public double lat;
		public double lng;
	}

	public class GoogleBounds
	{
		public GoogleLocation northeast;
		public GoogleLocation southwest;
	}

	/// <summary>
	/// location is the result point; bounds and viewport are rectangles, each given by its
	/// northeast and southwest corners.
	/// </summary>
	public class GoogleGeometry
	{
		public GoogleBounds bounds;
		public GoogleLocation location;
		public string location_type;
		public GoogleBounds viewport;
		public string placeid;
		public List<string> types;
	}
}
