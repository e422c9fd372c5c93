/*
 * Holds one cross-promotion ad: its target URL, its image URL and the sprite built from that
 * image. DownloadImage runs as a coroutine, fetches the image with WWW, builds a sprite and marks
 * the ad available only when that succeeds. The callback runs after every attempt, whether it
 * succeeded or failed, so callers must check IsAvailable. OnTouched hands out the URL only after
 * the image is ready.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

namespace AlbeTix.IxviRo.CrossPromotion
{
    public class CrossPromotionAd
    {
        [SerializeField]
        private bool _debug = false;

        private Sprite _image;
        private String _url;
        private String _imageUrl;

        /// <summary>
        /// Stays false until a sprite is actually built; OnTouched and IsAvailable depend on it.
        /// </summary>
        private bool _available;

        public CrossPromotionAd(String url, String imageUrl)
        {
            _image = null;
            _url = url;
            _imageUrl = imageUrl;
            _available = false;
        }

        public Sprite sprite
        {
            get { return _image; }
            set { _image = value; }
        }

        public String url
        {
            get { return _url; }
            set { _url = value; }
        }

        public String imageUrl
        {
            get { return _imageUrl; }
        }

        public String imageFileName
        {
            get;
            set;
        }

        public String destinationPackage
        {
            get;
            set;
        }

        public IEnumerator DownloadImage(ImageDownloadDelegate callback)
        {
            if (_debug && _debug)
            {
                Debug.Log("IxviRo image download starting from " + _imageUrl + " ...");
            }
            // Yielding the WWW object suspends the coroutine until the request completes or fails.
            WWW www = new WWW(_imageUrl);
            yield return www;
            if (www.error == null)
            {
                if (_debug)
                {
                    Debug.Log("IxviRo image download finished");
                }
                try
                {
                    // The sprite covers the whole texture with a centred pivot at 56 pixels per
                    // unit, so a 112-pixel-wide image spans 2 world units.
                    _image = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f, 56.0f);
                    if (_debug)
                    {
                        Debug.Log("IxviRo image creation");
                    }
                    if (_image != null)
                    {
                        _available = true;
                    }
                }
                catch (Exception e)
                {
                    if (_debug)
                    {
                        Debug.Log("IxviRo image download error: " + e);
                    }
                }
                if (_available && _debug)
                {
                    Debug.Log("IxviRo image download correctly done");
                }
            }
            else
            {
                if (_debug)
                {
                    Debug.Log("IxviRo image download error");
                }
            }
            // Runs on both success and failure paths, so the callback alone does not signal that
            // the image is usable.
            if (callback != null)
            {
                callback();
            }
        }

        public String OnTouched()
        {

            if (IsAvailable())
                return _url;
            // Before the image is ready the caller gets an empty string, not null.
            return string.Empty;
        }

        public bool IsAvailable()
        {
            return _available;
        }


        public delegate void ImageDownloadDelegate();
    }
}
