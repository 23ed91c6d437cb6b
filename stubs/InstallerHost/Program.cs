// スタブ: Windows Installer の代役。
// Mono の installutil は Context を与えずに Install を呼ぶため、カスタムアクションを実行できない。
// このプログラムがホストの役だけを担う: 本物の VELREVAN_Util.Installer を作り、
// 自身のコマンドライン (/dir=<プログラムフォルダ>) から Context を設定して、
// 第1引数の Install / Uninstall / Rollback を呼び出し、ErrorList を表示する。
using System;
using System.Collections;
using System.Configuration.Install;
using System.Linq;

namespace InstallerHost
{
  static class Program
  {
    static int Main(string[] args)
    {
      if (args.Length < 1)
      {
        Console.WriteLine("usage: InstallerHost.exe Install|Uninstall|Rollback /dir=<program folder>");
        return 2;
      }
      var installer = new VELREVAN_Util.Installer();
      // .NET の InstallContext と同じく "/名前=値" を Parameters に入れる
      // (Mono の InstallContext は先頭の '/' を残し、値を小文字にするため、ここで解析する)
      installer.Context = new InstallContext();
      foreach (var arg in args.Skip(1))
      {
        var pair = arg.TrimStart('/', '-').Split(new[] { '=' }, 2);
        installer.Context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "true";
      }
      var state = new Hashtable();
      switch (args[0])
      {
        case "Install": installer.Install(state); break;
        case "Uninstall": installer.Uninstall(state); break;
        case "Rollback": installer.Rollback(state); break;
        default: Console.WriteLine("unknown action: " + args[0]); return 2;
      }
      foreach (var error in installer.ErrorList) Console.WriteLine("ErrorList: " + error);
      Console.WriteLine("{0}: {1} error(s)", args[0], installer.ErrorList.Count);
      return installer.ErrorList.Count == 0 ? 0 : 1;
    }
  }
}
