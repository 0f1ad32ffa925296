#!/usr/bin/env bash
# Starts the program: the SQL Server stand-in with the vendor script, the project's script and the
# user's own .sql data files (if any are named), then the example window under Mono, on the user's
# display or else under xvfb-run. The stand-in stops when the window closes.
set -euo pipefail
data=()
for f in "$@"; do data+=("$(realpath "$f")"); done
cd "$(dirname "$0")"
dotnet build example/GuaZhangQueR.Example.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
tmp=$(mktemp -d)
TMPDIR="$tmp" mono stubs/SqlServer/bin/Debug/GuaZhangQueR.SqlServer.exe stubs/SqlServer/vendor.sql sql/GuaZhangQueR.sql "${data[@]}" &
server=$!
trap 'kill $server; rm -rf "$tmp"' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; do kill -0 $server; sleep 0.2; done
cd example/bin/Debug
if [ -n "${DISPLAY:-}" ]; then mono GuaZhangQueR.Example.exe; else xvfb-run -a mono GuaZhangQueR.Example.exe; fi
