#!/usr/bin/env bash
# Installs what is missing, builds all parts, starts the service with its databases, runs the
# tests (under Xvfb, for the Windows Forms parts) and stops the service again.
set -e
. "$(dirname "$0")/env.sh"
bash "$ROOT/scripts/start.sh"
trap 'bash "$ROOT/scripts/stop.sh" >/dev/null 2>&1' EXIT
set +e
BRATAREX_URL="http://127.0.0.1:$WEB_PORT/CommunicationServer.asmx" BRATAREX_RUN="$RUN" BRATAREX_DB_PORT="$DB_PORT" ODBCSYSINI="$RUN/odbc" \
    LD_PRELOAD="$WINPATH" MONO_IOMAP=all xvfb-run -a dotnet test "$ROOT/BrataRex.slnx" --no-build -nologo 2>&1 | tee "$RUN/test.log"
rc=${PIPESTATUS[0]}
bash "$ROOT/scripts/stop.sh" >/dev/null 2>&1
trap - EXIT
passed=$(grep -oP 'Passed:\s+\K[0-9]+' "$RUN/test.log" | tail -1)
failed=$(grep -oP 'Failed:\s+\K[0-9]+' "$RUN/test.log" | tail -1)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $rc
