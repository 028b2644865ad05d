#!/usr/bin/env bash
# Installs and starts what WBM_100 needs where it is still missing, then builds it.
# Sourced by start.sh and test.sh.
set -e
cd "$(dirname "${BASH_SOURCE[0]}")"
need=""
for p in mono-devel libgdiplus xvfb xauth postgresql; do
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
exe=src/bin/Debug/net48/WBM_100.exe
if [ ! -f $exe ] || [ -n "$(find src stubs -newer $exe -type f -not -path '*/bin/*' -not -path '*/obj/*' 2>/dev/null)" ]; then
    dotnet build -nologo -v q src/WBM_100.csproj >/tmp/wbm_100_build.log || { cat /tmp/wbm_100_build.log; exit 1; }
fi
