/*
 * Fetches auction pages as UTF-8 text and keeps a signed-in session in a UserInfo. SignIn posts
 * the ID and password while the signIn flag is raised, so GetWebResponse copies six named response
 * cookies into the user. Afterwards GetWebRequest sends them back as a Cookie header to
 * yahoo.co.jp hosts. When SetSite is given a root, it reroutes https requests for the listed hosts
 * under that root for the whole process.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Utilities;

namespace VELREVAN_Appli
{
	/// <summary>
	/// オークションサイト用の WebClient (UTF-8 のページを文字列で取得する)
	/// </summary>
	public class ExWebClient : WebClient
	{
		#region 変数

		/// <summary>
		/// オークションサイトのホスト
		/// </summary>
		public static readonly string[] Hosts = { "auctions.yahoo.co.jp", "aucfree.com", "login.yahoo.co.jp" };

		/// <summary>
		/// 代替サイトのルートURL (空のときはそのまま)
		/// </summary>
		public static string SiteRoot { get; private set; } = string.Empty;

		/// <summary>
		/// サインインのURL
		/// </summary>
		public static string LoginUrl { get; } = "https://login.yahoo.co.jp/config/login";

		/// <summary>
		/// サインインしたユーザー (クッキーを Yahoo! の要求に付ける)
		/// </summary>
		public UserInfo User { get; set; }

		/// <summary>
		/// サインイン中 (応答のクッキーを受け取る)
		/// </summary>
		private bool signIn = false;

		#endregion

		#region コンストラクタ

		public ExWebClient()
		{
			Encoding = Encoding.UTF8;
		}

		/// <summary>
		/// 別の ExWebClient の設定を引き継ぐ (並行して取得するため)
		/// </summary>
		public ExWebClient(ExWebClient client) : this()
		{
			Encoding = client.Encoding;
			User = client.User;
		}
		#endregion

		#region ダウンロード

		//============================================================
		//		DownloadText関数
		//============================================================
		public string DownloadText(string url)
		{
			// Decodes the raw bytes with Encoding, so any charset the server declares is ignored.
			return Encoding.GetString(DownloadData(url));
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			var request = base.GetWebRequest(address);
			if (request is HttpWebRequest http)
			{
				http.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64)";
				http.Headers[HttpRequestHeader.AcceptLanguage] = "ja";
				// A fresh container makes the response expose its Set-Cookie values. Otherwise the
				// stored cookies go out as one hand-built header, matched on the requested host
				// before any SetSite rerouting, so aucfree.com gets none.
				if (signIn) http.CookieContainer = new CookieContainer();
				else if (User != null && address.Host.EndsWith("yahoo.co.jp")) http.Headers[HttpRequestHeader.Cookie] = GetCookieText(User);
			}
			return request;
		}

		protected override WebResponse GetWebResponse(WebRequest request)
		{
			var response = base.GetWebResponse(request);
			// Only the six names below are kept; other cookies are dropped, and a repeated name
			// keeps its last value.
			if (signIn && response is HttpWebResponse http && User != null)
			{
				// 受け取ったクッキー (B, F, Y, T, SSL, _n) をユーザー情報へ
				foreach (Cookie cookie in http.Cookies)
				{
					switch (cookie.Name)
					{
						case "B": User.B = cookie.Value; break;
						case "F": User.F = cookie.Value; break;
						case "Y": User.Y = cookie.Value; break;
						case "T": User.T = cookie.Value; break;
						case "SSL": User.SSL = cookie.Value; break;
						case "_n": User._n = cookie.Value; break;
					}
				}
			}
			return response;
		}
		#endregion

		#region サインイン

		//============================================================
		//		SignIn関数
		//============================================================
		/// <summary>
		/// ID とパスワードでサインインし、クッキーとサインインの日時を user に入れる (6つ揃えば true)
		/// </summary>
		public bool SignIn(UserInfo user)
		{
			// User is set and old cookies are cleared first, so values from a previous session
			// cannot make the check below pass.
			User = user;
			user.ClearCookies();
			signIn = true;
			try
			{
				UploadValues(LoginUrl, new NameValueCollection { { "login", user.ID }, { "passwd", user.Pass } });
			}
			finally
			{
				// Runs even if the post throws, so later requests send cookies instead of
				// capturing them.
				signIn = false;
			}
			// Success means all six cookies arrived non-empty; the response body is not inspected.
			var ok = !string.IsNullOrEmpty(user.B) && !string.IsNullOrEmpty(user.F) && !string.IsNullOrEmpty(user.Y) &&
				!string.IsNullOrEmpty(user.T) && !string.IsNullOrEmpty(user.SSL) && !string.IsNullOrEmpty(user._n);
			if (ok) user.LoginDate = DateTime.Now;
			return ok;
		}

		private static string GetCookieText(UserInfo user)
		{
			return $"B={user.B}; F={user.F}; Y={user.Y}; T={user.T}; SSL={user.SSL}; _n={user._n}";
		}
		#endregion

		#region 代替サイト

		//============================================================
		//		SetSite関数
		//============================================================
		/// <summary>
		/// 代替サイト (環境変数 VELREVAN_SITE のルートURL) を設定する。
		/// 設定すると、オークションサイトへの https の要求は WebClient のものも含めて
		/// すべて「ルートURL/ホスト/パス?クエリ」へ送る。空のときは何も変えない。
		/// </summary>
		public static void SetSite(string root)
		{
			if (string.IsNullOrEmpty(root)) return;
			// Trailing slashes collapse to one: root and root// both give root/.
			SiteRoot = root.TrimEnd('/') + "/";
			foreach (var host in Hosts)
			{
				// Registration is process-wide, so every WebRequest for these prefixes, from any
				// client, is rerouted.
				WebRequest.RegisterPrefix($"https://{host}/", new SiteRequestCreator());
			}
		}

		private class SiteRequestCreator : IWebRequestCreate
		{
			public WebRequest Create(Uri uri)
			{
				return WebRequest.CreateDefault(new Uri(SiteRoot + uri.Host + uri.PathAndQuery));
			}
		}
		#endregion
	}
}
