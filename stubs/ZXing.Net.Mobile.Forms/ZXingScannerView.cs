// Stand-in for ZXing.Net.Mobile.Forms.ZXingScannerView (package ZXing.Net.Mobile.Forms), the camera
// scanner view. There is no camera here: the host hands the view a scanned text with SimulateScan.
using System;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
	public class ZXingScannerView : View
	{
		public delegate void ScanResultDelegate (Result result);

		public event ScanResultDelegate OnScanResult;

		public static readonly BindableProperty IsScanningProperty =
			BindableProperty.Create (nameof (IsScanning), typeof (bool), typeof (ZXingScannerView), false);

		// Analyzing is on from the start: NomenclatureScanForm turns on only IsScanning.
		public static readonly BindableProperty IsAnalyzingProperty =
			BindableProperty.Create (nameof (IsAnalyzing), typeof (bool), typeof (ZXingScannerView), true);

		public static readonly BindableProperty IsTorchOnProperty =
			BindableProperty.Create (nameof (IsTorchOn), typeof (bool), typeof (ZXingScannerView), false);

		public bool IsScanning {
			get { return (bool)GetValue (IsScanningProperty); }
			set { SetValue (IsScanningProperty, value); }
		}

		public bool IsAnalyzing {
			get { return (bool)GetValue (IsAnalyzingProperty); }
			set { SetValue (IsAnalyzingProperty, value); }
		}

		public bool IsTorchOn {
			get { return (bool)GetValue (IsTorchOnProperty); }
			set { SetValue (IsTorchOnProperty, value); }
		}

		/// <summary>
		/// Does what the camera does when it reads a code: raises OnScanResult with the text, but only
		/// while the view is scanning and analyzing. Returns whether the result was handed on.
		/// </summary>
		public bool SimulateScan (string text)
		{
			if (!IsScanning || !IsAnalyzing)
				return false;

			// The pages read only the text; the format is not known here.
			OnScanResult?.Invoke (new Result (text, null, null, BarcodeFormat.All_1D));
			return true;
		}
	}
}
