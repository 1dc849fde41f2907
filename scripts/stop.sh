#!/usr/bin/env bash
# Stops the web host and the databases.
. "$(dirname "$0")/env.sh"
bash "$ROOT/scripts/web.sh" stop
bash "$ROOT/scripts/db.sh" stop
