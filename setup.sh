#!/usr/bin/env bash
# Installs and starts what WBM_100 needs where it is still missing, then builds it.
# Sourced by start.sh and test.sh.
set -e
cd "$(dirname "${BASH_SOURCE[0]}")"
need=""
for p in mono-devel libgdiplus xvfb xauth xdotool postgresql poppler-utils cups printer-driver-cups-pdf; do
    dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq >/dev/null
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
if ! pg_lsclusters -h | grep -q online; then
    pg_ctlcluster $(pg_lsclusters -h | head -1 | cut -d' ' -f1,2) start
    su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres'\"" >/dev/null
fi
# The laser printer: Debian's cups-pdf as the default queue, writing PDFs to ~/PDF. Mono reads
# the stock PPD's A4 as a custom size, so the queue gets a copy whose A4 Mono takes as A4.
pgrep -x cupsd >/dev/null || { /usr/sbin/cupsd; sleep 1; }
if ! lpstat -p PDF >/dev/null 2>&1; then
    sed 's|^\*PaperDimension A4/A4: "595 842"|*PaperDimension A4/A4: "595.5 842"|' /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd >/tmp/wbm_100_pdf.ppd
    lpadmin -p PDF -v cups-pdf:/ -P /tmp/wbm_100_pdf.ppd -E -o PageSize=A4 2>/dev/null
    lpadmin -d PDF
fi
exe=src/bin/Debug/net48/WBM_100.exe
if [ ! -f $exe ] || [ -n "$(find src stubs -newer $exe -type f -not -path '*/bin/*' -not -path '*/obj/*' 2>/dev/null)" ]; then
    dotnet build -nologo -v q src/WBM_100.csproj >/tmp/wbm_100_build.log || { cat /tmp/wbm_100_build.log; exit 1; }
fi
