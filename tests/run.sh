#!/usr/bin/env bash
# Builds and runs the tests under Xvfb (openbox beside them, so that a window can be minimized), printing to the
# PDF queue; ends with "N passed, F failed" and fails when a test failed or none ran.
cd "$(dirname "$0")/.." || exit 1
bash stubs/cups-pdf.sh || exit 1
dotnet build tests/orderprinter.Tests/orderprinter.Tests.csproj || exit 1
cd tests/orderprinter.Tests/bin/Debug/net48 || exit 1
xunit=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
xvfb-run -a sh -c "openbox & sleep 2; mono $xunit orderprinter.Tests.dll" | tee xunit.log
awk '/Total: / { gsub(",", ""); total = $3; failed = $5 + $7 } END { print total - failed " passed, " failed + 0 " failed"; exit (failed > 0 || total < 1) }' xunit.log
