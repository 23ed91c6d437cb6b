#!/usr/bin/env bash
# 足りないもの (Mono, Xvfb) を入れ、全体をビルドし、全テストを実行する。
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb
fi

dotnet build VELREVAN.slnx -nologo -v q

runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
# テストは一時的なホームで動かし、利用者自身のデータに触れない
home=$(mktemp -d)
log=$(mktemp)
status=0
# 画面のいらないテスト (MessageBox は表示できずに戻る) と、Xvfb 上のウィンドウのテスト
env -u DISPLAY HOME="$home" mono "$runner" tests/bin/Tests.dll -notrait Display=Xvfb -noshadow | tee -a "$log" || status=1
HOME="$home" xvfb-run -a mono "$runner" tests/bin/Tests.dll -trait Display=Xvfb -noshadow | tee -a "$log" || status=1
rm -rf "$home"

grep -E 'Total: [0-9]+' "$log" | sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/' \
  | awk '{ t += $1; e += $2; f += $3; s += $4 } END { printf "Tests: %d passed, %d failed, %d skipped\n", t - f - s, f + e, s }'
rm -f "$log"
exit $status
