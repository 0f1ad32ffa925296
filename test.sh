#!/usr/bin/env bash
# Builds everything (net48) and runs the tests under Mono; xvfb-run gives WinForms a display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/GuaZhangQueR.Tests.csproj -nologo -v q
dotnet build example/GuaZhangQueR.Example.csproj -nologo -v q
cd tests/bin/Debug
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" GuaZhangQueR.Tests.dll -noappdomain -parallel none | tee test-output.txt
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' test-output.txt |
  awk -F'[:,] *' '{ print "tests: " $2 - $4 - $6 - $8 " passed, " $4 + $6 " failed, " $8 " skipped" }'
