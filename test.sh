#!/usr/bin/env bash
# Sets up what is missing, builds WBM_100 and runs all its tests under Xvfb.
. "$(dirname "$0")/setup.sh"
xvfb-run -a dotnet test tests
