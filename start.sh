#!/usr/bin/env bash
# Starts orderprinter with its stand-ins: the PDF printer queue (stubs/cups-pdf.sh), a copy of stubs/site served
# on 127.0.0.1:8080 from /tmp/orderprinter-site, and, when no display is set, Xvfb with openbox.
cd "$(dirname "$0")" || exit 1
bash stubs/cups-pdf.sh || exit 1
dotnet build src/orderprinter.csproj || exit 1
rm -rf /tmp/orderprinter-site && cp -r stubs/site /tmp/orderprinter-site
python3 -m http.server 8080 --bind 127.0.0.1 --directory /tmp/orderprinter-site > /dev/null 2>&1 &
trap 'kill $!' EXIT
if [ -n "$DISPLAY" ]; then
    mono src/bin/Debug/net48/orderprinter.exe
else
    xvfb-run -a -s "-screen 0 1280x1024x24" sh -c "openbox & sleep 2; mono src/bin/Debug/net48/orderprinter.exe"
fi
