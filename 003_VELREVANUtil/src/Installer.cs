/*
 * Runs custom steps when a setup package installs, rolls back or uninstalls the application, and
 * is found by the setup runtime through RunInstaller. Install trims the "dir" parameter and passes
 * it to three Utilities setup steps in order. Rollback and Uninstall delete the common file, and
 * Uninstall also places the uninstaller and warns about user databases that remain. Each step has
 * its own try, so one failure does not stop the next. Each failure shows a warning box and adds
 * the message to ErrorList, and the base method is still called afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace VELREVAN_Util
{
  /// <summary>

  /// インストール制御クラス

  /// </summary>

  [RunInstaller(true)]
  public class Installer : System.Configuration.Install.Installer
  {
    /// <summary>

    /// コンポーネントコンテナ

    /// </summary>

    private IContainer components;

    /// <summary>

    /// インストールエラーメッセージリスト

    /// </summary>

    public List<string> ErrorList = new List<string>();

    /// <summary>

    /// コンストラクタ

    /// </summary>

    public Installer()
    {
      InitializeComponent();
    }

    /// <summary>

    /// インストール処理

    /// </summary>

    /// <param name="stateSaver">IDictionary</param>

    public override void Install(IDictionary stateSaver)
    {
      var method = "Install";
      try
      {
        // 引数をトリミング

        var path = (Context.Parameters["dir"].TrimEnd(new char[] { '\\' }));
        
        // 共通ファイルの作成

        try { Utilities.CommonClass.Initialize(path); }
        catch { ErrorList.Add(ShowMessage("共通ファイルの作成に失敗しました。", method)); }
        
        // 共通ファイルの更新

        try { Utilities.CommonClass.Update(path); }
        catch { ErrorList.Add(ShowMessage("共通ファイルの更新に失敗しました。", method)); }

        // ユーザごとにファイルの更新

        try { Utilities.SettingClass.Update(path); }
        catch { ErrorList.Add(ShowMessage("個人ファイルの更新に失敗しました。", method)); }
      }
      catch (Exception ex)
      {
        // Each step catches its own errors, so this is reached mainly when reading or trimming the
        // path fails.
        ErrorList.Add(ShowMessage(ex.Message, method));
      }
      // Recorded errors do not stop the base install.
      base.Install(stateSaver);
    }

    /// <summary>

    /// コミット処理

    /// </summary>

    /// <param name="savedState">IDictionary</param>

    public override void Commit(System.Collections.IDictionary savedState)
    {
      base.Commit(savedState);
    }

    /// <summary>

    /// ロールバック処理

    /// </summary>

    /// <param name="savedState">IDictionary</param>

    public override void Rollback(IDictionary savedState)
    {
      var method = "Rollback";
      try
      {
        // 共通ファイルの削除

        try { Utilities.CommonClass.DeleteFile(); }
        catch { ErrorList.Add(ShowMessage("共通ファイルの削除に失敗しました。", method)); }
      }
      catch (Exception ex)
      {
        ErrorList.Add(ShowMessage(ex.Message, method));
      }
      base.Rollback(savedState);
    }

    /// <summary>

    /// アンインストール処理

    /// </summary>

    /// <param name="savedState">IDictionary</param>

    public override void Uninstall(IDictionary savedState)
    {
      var method = "Uninstall";
      try
      {
        // The list starts empty, so if CopyFile throws, the name loop does nothing and no user
        // warning is shown.
        var usrNames = new List<string>();

        // アンインストーラ等の作成

        try { usrNames = Utilities.CommonClass.CopyFile(); }
        catch { ErrorList.Add(ShowMessage("「VELREVAN-Uninst.exe」の配置に失敗しました。", method)); }

        // 共通ファイルの削除

        try { Utilities.CommonClass.DeleteFile(); }
        catch { ErrorList.Add(ShowMessage("共通ファイルの削除に失敗しました。", method)); }

        // 文字整形

        for (int i = 0; i < usrNames.Count; i++)
        {
          // Brackets each name in place, so user1 becomes 「user1」 before the names are joined with
          // ", ".
          usrNames[i] = string.Format("「{0}」", usrNames[i]);
        }
        // The message is always built, but the second placeholder repeats the uninstaller name in
        // every sentence that uses it.
        var msg = string.Format("本アプリを使用していた次のユーザのデータベースが残っています。　　　　\n {0}\n\n・各ユーザのデスクトップに、「{1}」を配置しました。\n・それぞれでログインし、「{1}」を実行して下さい。\n\n・バージョンアップの場合は、データベースを削除する必要はありません。\n・データベースの削除後は、「{1}」を削除して下さい。", string.Join(", ", usrNames.ToArray()), Utilities.CommonClass.UninstName);

        if (usrNames.Count > 0)
        {
          // This notice is shown but not added to ErrorList, because it reports leftover data
          // rather than a failure.
          ShowMessage(msg, method, MessageBoxIcon.Warning);
        }
      }
      catch (Exception ex)
      {
        ErrorList.Add(ShowMessage(ex.Message, method));
      }
      base.Uninstall(savedState);
    }

    /// <summary>

    /// メッセージボックス表示

    /// </summary>

    /// <param name="msg">表示メッセージ</param>

    /// <param name="method">発生メソッド</param>

    /// <returns>メッセージ</returns>

    public string ShowMessage(string msg, string method)
    {
      try
      {
        // The two-argument form always uses the warning icon.
        return ShowMessage(msg, method, MessageBoxIcon.Warning);
      }
      catch { return string.Empty; }
    }

    /// <summary>

    /// メッセージボックス表示

    /// </summary>

    /// <param name="msg">表示メッセージ</param>

    /// <param name="method">発生メソッド</param>

    /// <param name="ico">アイコン</param>

    /// <returns>メッセージ</returns>

    public string ShowMessage(string msg, string method, MessageBoxIcon ico)
    {
      try
      {
        var cap = string.Format("{0}  - {1}", Utilities.SettingClass.ProdName, method);
        // DefaultDesktopOnly lets the box appear without an owner window while setup runs.
        MessageBox.Show(msg, cap, MessageBoxButtons.OK, ico, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        // Returns the text so callers can record it. If showing fails, an empty string is returned
        // and still added to ErrorList.
        return msg;
      }
      catch { return string.Empty; }
    }

    /// <summary>

    /// リソースの後片付け

    /// </summary>

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        // Releases the container created in InitializeComponent, but only on an explicit dispose.
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>

    /// リソースのインスタンス化

    /// </summary>

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
  }
}
