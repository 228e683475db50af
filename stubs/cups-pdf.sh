#!/usr/bin/env bash
# The printers' stand-in: CUPS with Debian's cups-pdf backend. Starts cupsd when it isn't running and
# makes the queue PDF the default destination; each job lands as a PDF, named with its job id, in $HOME/PDF.
sed -i 's/^#\?Label .*/Label 2/' /etc/cups/cups-pdf.conf
pgrep -x cupsd >/dev/null || cupsd
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d PDF
