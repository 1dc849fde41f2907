# Shared settings of the scripts: where the running parts live and which ports they take.
# Everything runs on 127.0.0.1 only.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=${BRATAREX_RUN:-$ROOT/.run}          # databases, sockets, logs, the sample root (not tracked)
WEBROOT=$ROOT/BrataRex.Communication.Server.WebService
DB_PORT=${BRATAREX_DB_PORT:-33061}       # MariaDB (data and trend databases)
FCGI_PORT=${BRATAREX_FCGI_PORT:-9061}    # fastcgi-mono-server4
WEB_PORT=${BRATAREX_WEB_PORT:-8061}      # nginx: http://127.0.0.1:$WEB_PORT/
mkdir -p "$RUN"
# The stand-in for Windows paths (stubs/winpath), preloaded into the Mono processes.
WINPATH=$RUN/winpath/libwinpath.so
build_winpath() {
    mkdir -p "$RUN/winpath"
    [ "$WINPATH" -nt "$ROOT/stubs/winpath/winpath.c" ] || gcc -shared -fPIC -O2 -o "$WINPATH" "$ROOT/stubs/winpath/winpath.c" -ldl
}
