/*
 * Loads remote images into Images and RawImages, with a disk cache under the persistent data path.
 * Each URL maps to a file named by an id plus .png inside a chosen subfolder. If that file exists,
 * it is read back synchronously. Otherwise the texture is fetched over HTTP, written to disk, and
 * handed to the callers. While a fetch is in flight, further requests for the same URL are queued
 * in m_DicNetCache, and every queued non-null callback gets that one texture. The SetXIcon
 * wrappers build full CDN URLs from a relative path, or pick a bundled sprite.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

namespace SydaTia.Game
{
	public class CacheImageMgr : TSingleton<CacheImageMgr> 
	{
		string path = Application.persistentDataPath;
		/// <summary>
		/// Format pattern that turns an id into a file name; the id AB12 becomes AB12.png.
		/// </summary>
		string m_PictureSuffix = "{0}.png";
		/// <summary>
		/// Keyed by URL, each list holds the callbacks waiting on one in-flight download. A key
		/// exists only from the first request until that download's callback runs.
		/// </summary>
		Dictionary<string, List<Action<Texture2D>>> m_DicNetCache = new Dictionary<string, List<Action<Texture2D>>>();

		public override void OnSingletonInit()
		{	
			// Starts the singleton with no pending downloads.
			m_DicNetCache.Clear();
		}

		public void DownLoad(string url, string identifyId, string fileName, Action<Texture2D> action = null)
		{
			LoadTexture(url, identifyId, fileName, action);
		}

		void LoadTexture(string url, string identifyId, string fileName, Action<Texture2D> action = null) 
		{
			// A null or empty URL does nothing, and its callback is never called.
			if (!string.IsNullOrEmpty(url)) 
			{				
				// A cache hit depends only on the file existing at fileName/id.png, so a file
				// written once is reused on later runs.
				if (!IsExistTarget(fileName, string.Format(m_PictureSuffix, identifyId))) 
				{					
					LoadNetWorkTexture(url, identifyId, fileName, action);	
				}
				else
				{				
					LoadLocalTexture(url, identifyId, fileName, action);	
				}
			}
		}

		void LoadLocalTexture(string url, string identifyId, string fileName, Action<Texture2D> action = null) 
		{
			// Reads the whole cached file into memory on the calling thread; FileStream throws if
			// the file cannot be opened.
			FileStream fileStream = new FileStream(GetPathByName(fileName, string.Format(m_PictureSuffix, identifyId)), FileMode.Open, FileAccess.Read);
			fileStream.Seek(0, SeekOrigin.Begin);
			byte[] data = new byte[fileStream.Length];
			fileStream.Read(data, 0, (int)fileStream.Length);
			fileStream.Close();
			fileStream.Dispose();
			fileStream = null;
			// The 50x50 size does not last: LoadImage replaces it with the decoded image's own
			// size.
			Texture2D tex = new Texture2D(50,50);
			tex.LoadImage(data);
	
			if (action != null) 
			{				
				action(tex);
			}
		}

		void LoadNetWorkTexture(string url, string identifyId, string fileName, Action<Texture2D> action = null)
		{
		    // A repeat request for a URL that is already downloading only appends its callback and
		    // starts no second request.
		    if(m_DicNetCache.ContainsKey(url))
            {
                m_DicNetCache[url].Add(action);
            }
            else
            {
                // The list is created, holding the first callback, before the request starts, so
                // requests that arrive during the download join it.
                m_DicNetCache.Add(url, new List<Action<Texture2D>>());
                m_DicNetCache[url].Add(action);
				
				// Uri turns the string into its escaped absolute form; a malformed URL throws
				// here.
				TSingleton<HttpWwwRequest>.S.GetTexture(new System.Uri(url).AbsoluteUri, (tex)=>
				{
					// The file is saved before the callbacks run; with a null texture nothing is
					// written, and each callback receives null.
					SaveTex2Local(fileName, string.Format(m_PictureSuffix, identifyId), tex);

					if (m_DicNetCache.ContainsKey(url)) 
					{
						for (int i = 0; i < m_DicNetCache[url].Count; i++)
						{
							m_DicNetCache[url][i]?.Invoke(tex);
						}

						// Dropping the key lets a later request start over; if the file was saved,
						// that request reads from disk instead.
						m_DicNetCache.Remove(url);
					}
					else
					{
						Log.e("error: url=" + url);	
					}
				});
            }
		}

		/// <summary>
		/// Also used by SetFBHeadIcon to check the cache before loading.
		/// </summary>
		public bool IsExistTarget(string fileName, string name) 
		{
			return File.Exists(GetPathByName(fileName, name));
		}

		string GetPathByName(string fileName, string name) 
		{
			// SaveTex2Local creates the fileName subfolder before it writes.
			return Path.Combine(path, fileName, name);
		}

		/// <summary>
		/// Folder-only path, used to create the subfolder before the file write.
		/// </summary>
		string GetPathByName(string fileName) 
		{
			return Path.Combine(path, fileName);
		}

		public void SaveTex2Local(string fileName, string name, Texture2D tex)
		{
			if (tex != null) 
			{
				// Whatever format was downloaded, the cached file is always re-encoded as PNG.
				byte[] bytes = tex.EncodeToPNG();

				// CreateDirectory also makes missing parent folders and does nothing if the folder
				// already exists.
				Directory.CreateDirectory(GetPathByName(fileName));
				File.WriteAllBytes(GetPathByName(fileName, name), bytes);
			}
		}

		/// <summary>
		/// The cache file name of a URL: the hex of the MD5 of its UTF-8 bytes, the same in every
		/// process (string.GetHashCode changes from one run to the next on .NET).
		/// </summary>
		string GetUrlId(string url)
		{
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(url))).Replace("-", "");
			}
		}

		/// <summary>
		/// The sprite spans the whole texture with its pivot at the bottom-left corner; nativesize
		/// then resizes the Image to the sprite's pixel size.
		/// </summary>
		public void SetIcon(Image image, string pictureUrl = null, bool nativesize = false, string fileName = "Cache") 
		{
			if (!string.IsNullOrEmpty(pictureUrl)) 
			{
				Action<Texture2D> action = (tex) =>
				{
					if (tex != null)
					{
						Sprite headIcon = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
						image.sprite = headIcon;

						if (nativesize) 
						{
							image.SetNativeSize();
						}
					}
				};
				
				// The file lands at Cache/<32 hex chars>.png under the persistent path, and the
				// same URL always maps to the same file.
				DownLoad(pictureUrl, GetUrlId(pictureUrl), fileName, action);
			}
		}

		/// <summary>
		/// Assigns the texture directly, with no sprite creation and no native-size option.
		/// </summary>
		public void SetIcon(RawImage rawImage, string userurl = null, string fileName = "Cache") 
		{
			if (!string.IsNullOrEmpty(userurl)) 
			{
				Action<Texture2D> action = (tex) =>
				{
					if (tex != null)
					{
						rawImage.texture = tex;
					}
				};
				DownLoad(userurl, GetUrlId(userurl), fileName, action);
			}
		}

		/// <summary>
		/// These wrappers always use the default Cache folder.
		/// </summary>
		public void SetWechatHeadIcon(Image image, string userurl = null) 
		{
			if (!string.IsNullOrEmpty(userurl)) 
			{
				SetIcon(image, userurl);
			}
		}

		public void SetWechatHeadIcon(RawImage rawImage, string userurl = null) 
		{
			if (!string.IsNullOrEmpty(userurl)) 
			{
				SetIcon(rawImage, userurl);
			}
		}

		/// <summary>
		/// Builds the profile-picture URL from the user id. If that URL's cached file does not
		/// exist yet, the stored login player name is cleared before the image loads.
		/// </summary>
		public void SetFBHeadIcon(Image image, string fileName, string userid = null) 
		{
			if (!string.IsNullOrEmpty(userid)) 
			{
				string url = string.Format("http://graph.facebook.com/{0}/picture?type=large", userid);
				string name = GetUrlId(url);

				if (!IsExistTarget(fileName, string.Format(m_PictureSuffix, name))) 
				{
			 		PlayerPrefs.SetString("fb_record_login_player_name", "");
				}
				
				SetIcon(image, url, false, fileName);	
			}
		}

		/// <summary>
		/// url is a path relative to the CDN's activity image folder; nativesize defaults to true
		/// here, unlike in SetIcon.
		/// </summary>
		public void SetCDNIcon(Image image, string url, bool nativesize = true, string fileName = "Cache") 
		{
			url = CreditHttpConfig.cdnUrl + "/remoteconf_files/img/activity/" + url;
			SetIcon(image, url, nativesize, fileName);
		}

		public void SetPreRedeemCDNIcon(Image image, string url, bool nativesize = true, string fileName = "Cache") 
		{
            url = CreditHttpConfig.cdnUrl + "/remoteconf_files/img/preredeem/" + url;
			SetIcon(image, url, nativesize, fileName);
		}

		public void SetRedPacketIcon(Image image, string url, bool nativesize = true, string fileName = "Cache") 
		{
            url = CreditHttpConfig.cdnUrl + "/remoteconf_files/img/redpacket/" + url;
			SetIcon(image, url, nativesize, fileName);
		}

        /// <summary>
        /// Loads nothing remote: it takes a bundled sprite named CashCoupon_ plus sum from the
        /// PreredeemSpritesData set.
        /// </summary>
        public void SetCashCouponIcon(Image image, string sum, bool nativesize = true, string fileName = "cache")
        {
		    image.sprite = TMonoSingleton<GameplayMgr>.S.ResLoader.FindSprite("PreredeemSpritesData", "CashCoupon_" + sum);

			if (nativesize) 
			{
				image.SetNativeSize();
			}
        }
    }
}
