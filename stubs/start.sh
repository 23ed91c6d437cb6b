#!/usr/bin/env bash
# 起動スクリプト (Mono): VELREVAN_Appli.exe を起動する (引数 uninst のときは VELREVAN-Uninst.exe)。
# - 未ビルドならビルドする。
# - Settings.xml がなければ、SqlLocalDB のスタブ (stubs/SqlLocalDB/SqlLocalDB) を指す Settings.xml を書く
#   (Mono では ProgramFilesX86 が空で、Settings.xml のない初回の SettingClass を作れないため)。
# - オークションサイトの代役 (stubs/AuctionSite) を起動し、VELREVAN_SITE をそこに向ける。
# - インストーラーが済んでいなければ stubs/InstallerHost で Install を実行し、共通フォルダを用意する
#   (Mono では ACL を設定できず、Install は共通フォルダを作り切れないため)。
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all

[ -f "$root/out/VELREVAN_Appli.exe" ] || dotnet build "$root/VELREVAN.slnx" -nologo -v q

prod="${XDG_DATA_HOME:-$HOME/.local/share}/fenroria/ヤフオク!落札相場レポートアプリ"
if [ ! -f "$prod/Settings.xml" ]; then
  mkdir -p "$prod"
  cat > "$prod/Settings.xml" <<XML
<?xml version="1.0" encoding="utf-8"?>
<SettingClass>
  <Database>
    <SqlLocalDB>$root/stubs/SqlLocalDB/SqlLocalDB</SqlLocalDB>
  </Database>
</SettingClass>
XML
fi

common="/usr/share/fenroria/ヤフオク!落札相場レポートアプリ"
if [ ! -d "$common" ]; then
  # 画面なしで実行し、メッセージは ErrorList として表示する
  env -u DISPLAY mono "$root/stubs/InstallerHost/bin/InstallerHost.exe" Install "/dir=$root/out" || true
  mkdir -p "$common"
fi

if [ "${1:-}" = uninst ]; then
  exec mono "$root/out/VELREVAN-Uninst.exe"
fi

# オークションサイトの代役を起動し、VELREVAN_SITE でそこへ向ける (要求の記録は velrevan-site.log)
if [ -z "${VELREVAN_SITE:-}" ]; then
  port="${VELREVAN_SITE_PORT:-8631}"
  python3 "$root/stubs/AuctionSite/server.py" --port "$port" 2>>"${TMPDIR:-/tmp}/velrevan-site.log" &
  site=$!
  trap 'kill $site 2>/dev/null' EXIT
  export VELREVAN_SITE="http://127.0.0.1:$port/"
  sleep 1
fi
mono "$root/out/VELREVAN_Appli.exe"
