/*
 * Draws a test panel of on-screen buttons that call the MoPub banner and interstitial functions
 * directly. The left column creates, destroys and sets keywords on a bottom-centre banner and
 * reports an app open. The right column requests and shows an interstitial and shows or hides the
 * banner.
 */
using UnityEngine;

public class MoPubUIManager : MonoBehaviour
{
	// you can get ad unit ids at http://app.mopub.com
	private string _bannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
	private string _interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID"; 
	
	
	void OnGUI()
	{
		var yPos = 5f;
		var xPos = 5f;
		// Screens with either side at least 800 pixels get 320 by 80 buttons, others 160 by 40.
		// Each row steps down by the height plus 10.
		var width = (Screen.width >= 800 || Screen.height >= 800) ? 320f : 160f;
		var height = (Screen.width >= 800 || Screen.height >= 800) ? 80f : 40f;
		var buttonHeight = height + 10;

		if( GUI.Button( new Rect( xPos, yPos, width, height ), "Show Ad Banner" ) )
		{
			MoPubAndroid.createBanner( _bannerAdUnitId, MoPubAdPlacement.BottomCenter );
		}

		// yPos is increased inside each Rect, so buttons stack in the order written, and moving a
		// block moves its row.
		if( GUI.Button( new Rect( xPos, yPos += buttonHeight, width, height ), "Destroy Banner" ) )
		{
			MoPubAndroid.destroyBanner();
		}

		if( GUI.Button( new Rect( xPos, yPos += buttonHeight, width, height ), "Set Banner Keywords" ) )
		{
			MoPubAndroid.setBannerKeywords( "coffee,tea" );
		}

		if( GUI.Button( new Rect( xPos, yPos += buttonHeight, width, height ), "Report App Open" ) )
		{
			MoPubAndroid.reportApplicationOpen();
		}

		// The second column sits 5 pixels in from the right edge and starts again at the top.
		xPos = Screen.width - width - 5;
		yPos = 5;
		
		if( GUI.Button( new Rect( xPos, yPos, width, height ), "Request Interstitial" ) )
		{
			MoPubAndroid.requestInterstitalAd( _interstitialAdUnitId );
		}

		if( GUI.Button( new Rect( xPos, yPos += buttonHeight, width, height ), "Show Interstitial" ) )
		{
			MoPubAndroid.showInterstitalAd();
		}
		if( GUI.Button( new Rect( xPos, yPos += buttonHeight, width, height ), "Show Banner" ) )
		{
			// hideBanner takes a hide flag, so passing false shows the banner.
			MoPubAndroid.hideBanner( false);
		}
		if( GUI.Button( new Rect( xPos, yPos += buttonHeight, width, height ), "Hide Banner" ) )
		{
			MoPubAndroid.hideBanner( true );
		}
	}
}
