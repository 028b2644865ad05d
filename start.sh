#!/usr/bin/env bash
# Starts WBM_100 with its arguments: ./start.sh createdb, ./start.sh admin admin <command> ...
# It runs in the program folder, under Xvfb where there is no display.
. "$(dirname "$0")/setup.sh"
cd src/bin/Debug/net48
export LANG=en_IN.UTF-8 http_proxy=http://localhost:8099
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a mono WBM_100.exe "$@"
fi
exec mono WBM_100.exe "$@"
