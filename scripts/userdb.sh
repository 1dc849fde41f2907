#!/bin/bash
# Sets up the user database: builds the Access ODBC stand-in (stubs/accessodbc) into
# $RUN/odbc/libaccessodbc.so, registers it as "Microsoft Access Driver (*.mdb)" in
# $RUN/odbc/odbcinst.ini, and makes a fresh $RUN/userdb/UserDB.mdb (an SQLite file) from
# BrataRex.Communication.Server.WebService/sql/userdb.sql.
# Run it, or source it to also get ODBCSYSINI exported. Every process that opens the user
# database (the web host) needs ODBCSYSINI=$RUN/odbc in its environment.
# Needs: gcc, unixodbc-dev, libsqliteodbc, sqlite3.

if [ "${BASH_SOURCE[0]}" != "$0" ]; then
    # Sourced: do the work in a separate bash (so set -e holds there), then export.
    bash "${BASH_SOURCE[0]}" || return 1
    source "$(dirname "${BASH_SOURCE[0]}")/env.sh"
    export ODBCSYSINI="$RUN/odbc"
    return 0
fi

set -euo pipefail
source "$(dirname "${BASH_SOURCE[0]}")/env.sh"

real=$(readlink -f /usr/lib/*/odbc/libsqlite3odbc.so | head -n 1)
[ -f "$real" ] || { echo "userdb.sh: libsqlite3odbc.so not found (install libsqliteodbc)" >&2; exit 1; }

mkdir -p "$RUN/odbc" "$RUN/userdb"
gcc -shared -fPIC -O2 -Wall -o "$RUN/odbc/libaccessodbc.so" \
    "$ROOT/stubs/accessodbc/accessodbc.c" -DREAL_DRIVER="\"$real\"" \
    -Wl,--no-as-needed "$real" -Wl,-rpath,"$(dirname "$real")"

cat > "$RUN/odbc/odbcinst.ini" <<INI
[Microsoft Access Driver (*.mdb)]
Description = Access stand-in: SQLite ODBC driver underneath (stubs/accessodbc)
Driver      = $RUN/odbc/libaccessodbc.so
INI

db="$RUN/userdb/UserDB.mdb"
rm -f "$db" "$db-journal"
sqlite3 -bail "$db" < "$ROOT/BrataRex.Communication.Server.WebService/sql/userdb.sql"
echo "user database: $db"
echo "export ODBCSYSINI=$RUN/odbc"
