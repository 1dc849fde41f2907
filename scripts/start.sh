#!/usr/bin/env bash
# Installs what is missing, builds, and starts the service with its databases on 127.0.0.1.
# Stop it with: bash scripts/stop.sh
set -e
. "$(dirname "$0")/env.sh"
bash "$ROOT/scripts/install.sh"
dotnet build "$ROOT/BrataRex.slnx" -v q -nologo
bash "$ROOT/scripts/db.sh" start
bash "$ROOT/scripts/web.sh" start
