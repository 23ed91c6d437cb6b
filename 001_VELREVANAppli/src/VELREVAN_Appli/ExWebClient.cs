using System;
using System.Net;
using System.Text;

namespace VELREVAN_Appli
{
	/// <summary>
	/// オークションサイト用の WebClient (UTF-8 のページを文字列で取得する)
	/// </summary>
	public class ExWebClient : WebClient
	{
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
		}
		#endregion

		#region ダウンロード

		//============================================================
		//		DownloadText関数
		//============================================================
		public string DownloadText(string url)
		{
			return Encoding.GetString(DownloadData(url));
		}
		#endregion
	}
}
