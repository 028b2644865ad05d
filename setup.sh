#!/usr/bin/env bash
# Installs and starts what WBM_100 needs where it is still missing, then builds it.
# Sourced by start.sh and test.sh.
set -e
cd "$(dirname "${BASH_SOURCE[0]}")"
need=""
for p in mono-devel libgdiplus xvfb xauth xdotool postgresql poppler-utils cups printer-driver-cups-pdf \
         python3-aiosmtpd ca-certificates-mono openssl libfaketime; do
    dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq >/dev/null
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
if ! pg_lsclusters -h | grep -q online; then
    pg_ctlcluster $(pg_lsclusters -h | head -1 | awk '{print $1, $2}') start
fi
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres'\"" >/dev/null
# The laser printer: Debian's cups-pdf as the default queue, writing PDFs to ~/PDF. Mono reads
# the stock PPD's A4 as a custom size, so the queue gets a copy whose A4 Mono takes as A4.
if ! pgrep -x cupsd >/dev/null; then
    /usr/sbin/cupsd
    for i in $(seq 30); do lpstat -r | grep -q "is running" && break; sleep 0.5; done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
    sed 's|^\*PaperDimension A4/A4: "595 842"|*PaperDimension A4/A4: "595.5 842"|' /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd >/tmp/wbm_100_pdf.ppd
    lpadmin -p PDF -v cups-pdf:/ -P /tmp/wbm_100_pdf.ppd -E -o PageSize=A4 2>/dev/null
    lpadmin -d PDF
fi
# The stand-in SMTP server for the mail providers' hosts, which point at this machine. Its
# certificate comes from a CA that the machine and Mono trust.
certs=/var/lib/wbm_100/certs
if [ ! -f $certs/server.crt ]; then
    mkdir -p $certs
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=WBM_100 stand-in CA" \
        -keyout $certs/ca.key -out $certs/ca.crt 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=smtp.gmail.com" -keyout $certs/server.key -out $certs/server.csr 2>/dev/null
    printf "subjectAltName=DNS:smtp.gmail.com,DNS:smtp.mail.yahoo.com,DNS:smtp.rediffmail.com,DNS:smtp.live.com" >$certs/san
    openssl x509 -req -days 3650 -in $certs/server.csr -CA $certs/ca.crt -CAkey $certs/ca.key -CAcreateserial \
        -extfile $certs/san -out $certs/server.crt 2>/dev/null
    cp $certs/ca.crt /usr/local/share/ca-certificates/wbm_100_ca.crt
    update-ca-certificates >/dev/null 2>&1
fi
grep -q smtp.gmail.com /etc/hosts || echo "127.0.0.1 smtp.gmail.com smtp.mail.yahoo.com smtp.rediffmail.com smtp.live.com" >>/etc/hosts
if ! pgrep -f stubs/smtp_server.py >/dev/null; then
    nohup /usr/bin/python3 stubs/smtp_server.py --cert $certs/server.crt --key $certs/server.key >/tmp/wbm_100_smtp.log 2>&1 &
    sleep 1
fi
# The stand-in for the SMS gateway and the upload server, which the program reaches as its
# HTTP proxy (http_proxy).
if ! pgrep -f stubs/http_server.py >/dev/null; then
    nohup python3 stubs/http_server.py --port 8099 >/tmp/wbm_100_http.log 2>&1 &
    sleep 1
fi
exe=src/bin/Debug/net48/WBM_100.exe
if [ ! -f $exe ] || [ -n "$(find src stubs -newer $exe -type f -not -path '*/bin/*' -not -path '*/obj/*' 2>/dev/null)" ]; then
    dotnet build -nologo -v q src/WBM_100.csproj >/tmp/wbm_100_build.log || { cat /tmp/wbm_100_build.log; exit 1; }
fi
