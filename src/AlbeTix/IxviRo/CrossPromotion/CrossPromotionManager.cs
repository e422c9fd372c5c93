/*
 * Parses a '#'-separated ad string into a list of cross-promotion ads, downloads their images one
 * at a time, and hands ads to callers in round-robin order. SetAds must run first. The first
 * GetNextAd call starts the download chain. Each finished download keeps or drops its ad, retries
 * any waiting request and then starts the next download. _downloadIndex marks the next ad to
 * download and _currentIndex the next ad to give out, both indexing the shared _adsList. Ad clicks
 * are reported to a web endpoint only when the cross_promo_exp property is nonzero.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using AlbeTix.IxviRo.CrossPromotion;

namespace AlbeTix.IxviRo.CrossPromotion
{
	public class CrossPromotionManager : MonoBehaviour
	{
		public delegate void GetNextAdDelegate(CrossPromotionAd crossPromotionAd);

		private static CrossPromotionManager s_instance;
		private bool isInitialized;

		private List<CrossPromotionAd> _adsList;
		private int _downloadIndex;
		private bool _imagesDownloadStarted;
		private int _currentIndex;
		public bool isInBubbleMode;
		private GetNextAdDelegate _getNextAdCallback;
		public int crossPromoMode = 1;

		private string OnClickMessageUrlFormat = "{0}?originpkg={1}&destpkg={2}&icon={3}&crossmode={4}&lang={5}&exp={6}";
		[SerializeField]
		private string CrossPromotionIconEventURL = "http://203.0.113.10/WebCheckIcon/CrossPromoIconEvent.aspx";

		public bool IsInitialized 
		{
			get {
				return isInitialized;
			} 
			set 
			{
				isInitialized = value;
			}
		}

		public int AdsDownloaded
		{
			get
			{
				return _downloadIndex + 1;
			}
		}

		public static CrossPromotionManager GetInstance()
		{
			return s_instance;
		}
		
		private void Awake()
		{
			// The first instance to wake becomes the singleton, and any later copy destroys its
			// whole GameObject.
			if(s_instance == null)
			{
				s_instance = this;

			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}

		/// <summary>
		/// SetAds calls this, so each new ad string replaces the list and rereads cross_promo_mode,
		/// with 0 passed as the fallback argument.
		/// </summary>
		private void Initialize()
		{
			isInitialized = false;
			_adsList = new List<CrossPromotionAd>();
			isInBubbleMode = false;
			
			crossPromoMode = BxWrapper.Instance.GetIntProperty("cross_promo_mode", 0);
		}

		/// <summary>
		/// Expects count#imageUrl#destinationUrl repeated count times, so "2#i1#d1#i2#d2" yields
		/// two ads. A bad count or too few chunks is caught and logged, which leaves isInitialized
		/// false but keeps the ads added before the failure.
		/// </summary>
		public void SetAds(string crossPromotionString)
		{
			Initialize();
			try
			{
				string[] chunks = crossPromotionString.Split('#');

				int currentChunkIndex = 0;

				int adCount = int.Parse(chunks[currentChunkIndex]);
				currentChunkIndex++;

				for(int i = 0; i < adCount; i ++)
				{
					string imageUrl = chunks[currentChunkIndex];
					currentChunkIndex++;

					string destinationUrl = chunks[currentChunkIndex];
					currentChunkIndex++;

					CrossPromotionAd adDef = new CrossPromotionAd(imageUrl, destinationUrl);

					string[] linkChunks = destinationUrl.Split('/');
					string imageFileName = String.Empty;
					if(linkChunks.Length > 0)
					{
						// imageFileName is the text after the last '/' of destinationUrl, so
						// "a/b/c.png" gives "c.png".
						imageFileName = linkChunks[linkChunks.Length - 1];
					}
					else
					{
						imageFileName = destinationUrl;
					}
					adDef.imageFileName = imageFileName;

					linkChunks = imageUrl.Split('/');
					string destinationPackage = String.Empty;
					try
					{			
						// Takes what follows the last "id=" in imageUrl's last segment. Without
						// "id=", LastIndexOf gives -1, so the first two characters are dropped. A
						// segment shorter than two characters throws, and the catch falls back to
						// the ad's imageUrl.
						destinationPackage = linkChunks[linkChunks.Length - 1].Substring(linkChunks[linkChunks.Length - 1].LastIndexOf("id=") + 3);
					}
					catch
					{
						destinationPackage = adDef.imageUrl;			
					}
					adDef.destinationPackage = destinationPackage;

					_adsList.Add(adDef);
				}

				isInitialized = true;

			}
			catch(Exception e)
			{
				Debug.Log("IxviRo - Error parsing cross promotion ads: " + e.ToString());
			}
		}


		/// <summary>
		/// ImageDownloadedCallback calls this again when a download ends, so downloads run strictly
		/// one after another until the index passes the end of the list.
		/// </summary>
		private void DownloadNextAdImage()
		{
			if(_downloadIndex < _adsList.Count)
			{
				StartCoroutine(_adsList[_downloadIndex].DownloadImage(ImageDownloadedCallback));
			}
		}

		public void ImageDownloadedCallback()
		{
			// Removing an unavailable ad shifts the next ad into the same index, so the index
			// advances only past ads that are kept.
			if (!_adsList[_downloadIndex].IsAvailable()) 
			{
				_adsList.RemoveAt(_downloadIndex);
				
			} 
			else 
			{
				_downloadIndex ++;
			}

			// Retrying before the next download lets a request that arrived while no image was
			// ready be served as soon as one is.
			GetNextAd();
			DownloadNextAdImage();
		}

		/// <summary>
		/// The callback becomes the single pending request and replaces any earlier one not yet
		/// served. Only the first call starts the image chain.
		/// </summary>
		public void GetNextAd(GetNextAdDelegate callback)
		{
			if(!_imagesDownloadStarted)
			{
				_imagesDownloadStarted = true;
				DownloadNextAdImage();
			}
			_getNextAdCallback = callback;
			GetNextAd();
		}


		/// <summary>
		/// Serves the pending callback only if the ad at _currentIndex is available. Otherwise the
		/// request waits for a later finished download. The index wraps to 0 past the end, so with
		/// three ads the order is 0, 1, 2, 0.
		/// </summary>
		private void GetNextAd()
		{
			if( _getNextAdCallback != null && _adsList.Count > 0)
			{
				if(_currentIndex >= _adsList.Count )
				{
					_currentIndex = 0;
				}

				if(_adsList[_currentIndex].IsAvailable())
				{
					int index = _currentIndex;
					_currentIndex++;
					_getNextAdCallback( _adsList[index]);
					// Cleared after the call, so each request receives at most one ad.
					_getNextAdCallback = null;
				}
			}
		}

		/// <summary>
		/// The destination package of every ad, in the order of the plugin string.
		/// </summary>
		public List<string> GetStringList()
		{
			List<string> result = new List<string>();
			foreach (CrossPromotionAd ad in _adsList)
			{
				result.Add(ad.destinationPackage);
			}
			return result;
		}

		public void RestartAdSequence()
		{
			_currentIndex = 0;
		}

		/// <summary>
		/// Simulates a touch followed by a release on every CrossPromotionController in the scene.
		/// </summary>
		public void ExitBubbleMode()
		{
			CrossPromotionController[] controllers = GameObject.FindObjectsOfType<CrossPromotionController>();
			foreach(CrossPromotionController controller in controllers)
			{
				controller.OnBackgroundTouch();
				controller.OnBackgroundRelease();
			}
		}

		public void SendBubbleClicked(CrossPromotionAd ad)
		{
			// The same value is also sent as the exp query parameter.
			int crossPromoExp = BxWrapper.Instance.GetIntProperty("cross_promo_exp", 0);

			Debug.Log("crossPromoExp " + crossPromoExp);

			if(crossPromoExp != 0)
			{
				string request = string.Format(OnClickMessageUrlFormat, CrossPromotionIconEventURL, Application.bundleIdentifier, ad.destinationPackage, ad.imageFileName, crossPromoMode.ToString(), Language.LanguageSettings.currenLanguage, crossPromoExp.ToString());
				Debug.Log("CrossPromotionAd request: " + request);
				StartCoroutine(SendBubbleClickedRoutine(request));
			}
		}

		/// <summary>
		/// Sends the request and waits for it to finish without reading the response.
		/// </summary>
		IEnumerator SendBubbleClickedRoutine(string request)
		{
			using (WWW www = new WWW(request))
			{  
				// Wait for download to complete
				yield return www;
			}
		}
	}
}
