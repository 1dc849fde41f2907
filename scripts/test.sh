#!/usr/bin/env bash
# Installs what is missing, builds all parts and runs the tests.
set -e
. "$(dirname "$0")/env.sh"
bash "$ROOT/scripts/install.sh"
cd "$ROOT"
dotnet build BrataRex.slnx -v q -nologo
set +e
dotnet test BrataRex.slnx --no-build -nologo 2>&1 | tee "$RUN/test.log"
rc=${PIPESTATUS[0]}
set -e
passed=$(grep -oP 'Passed:\s+\K[0-9]+' "$RUN/test.log" | tail -1)
failed=$(grep -oP 'Failed:\s+\K[0-9]+' "$RUN/test.log" | tail -1)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $rc
