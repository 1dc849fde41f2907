#!/bin/bash
# Own MariaDB instance for the data and trend databases (bratarex_data, bratarex_trend).
#   db.sh start   initialise $RUN/mysql if needed, start mariadbd on 127.0.0.1:$DB_PORT
#                 (socket $RUN/mysql.sock), wait until it answers, then load the schema and the
#                 sample plant fresh (both databases are dropped and recreated)
#   db.sh load    reload schema.sql + sample.sql into the running instance
#   db.sh stop    shut the instance down
#   db.sh status  say whether it runs
# The web service logs on as the anonymous account (empty user and password) over TCP.
# --old-mode=...NO_NULL_COLLATION_IDS: MySql.Data 6.9.12 reads SHOW COLLATION when it opens a
# connection and fails (InvalidCastException from DBNull in Driver.LoadCharacterSets) on the
# UCA-14 collations that MariaDB 10.10+ lists with a NULL Id; this old_mode lists them with Ids.
# UTF8_IS_UTF8MB3 is the server's default old_mode, kept.
# Needs Debian's mariadb-server (10.11).
set -euo pipefail
source "$(dirname "${BASH_SOURCE[0]}")/env.sh"

DATADIR=$RUN/mysql
SOCK=$RUN/mysql.sock
PIDFILE=$RUN/mysql.pid
LOG=$RUN/mysql.log
SQL=$ROOT/BrataRex.Communication.Server.WebService/sql

client() { mariadb --no-defaults --default-character-set=utf8mb4 --socket="$SOCK" -uroot "$@"; }
running() { mariadb-admin --no-defaults --socket="$SOCK" -uroot ping >/dev/null 2>&1; }

load() {
    client < "$SQL/schema.sql"
    client < "$SQL/sample.sql"
    echo "db.sh: loaded schema.sql and sample.sql (bratarex_data, bratarex_trend)"
}

start() {
    if running; then
        echo "db.sh: already running on 127.0.0.1:$DB_PORT"
        load
        return
    fi
    if [ ! -d "$DATADIR/mysql" ]; then
        mkdir -p "$DATADIR"
        mariadb-install-db --no-defaults --datadir="$DATADIR" --user=root \
            --lower-case-table-names=1 >"$RUN/mysql-install.log" 2>&1 \
            || { echo "db.sh: mariadb-install-db failed, see $RUN/mysql-install.log" >&2; exit 1; }
    fi
    nohup mariadbd --no-defaults --datadir="$DATADIR" --user=root --socket="$SOCK" \
        --port="$DB_PORT" --bind-address=127.0.0.1 --lower-case-table-names=1 \
        --old-mode=UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS \
        --pid-file="$PIDFILE" --log-error="$LOG" </dev/null >/dev/null 2>&1 &
    local i
    for i in $(seq 1 60); do
        running && break
        sleep 0.5
    done
    running || { echo "db.sh: mariadbd did not start, see $LOG" >&2; exit 1; }
    echo "db.sh: mariadbd running on 127.0.0.1:$DB_PORT (pid $(cat "$PIDFILE"))"
    load
}

stop() {
    if ! running; then
        echo "db.sh: not running"
        return
    fi
    local pid
    pid=$(cat "$PIDFILE" 2>/dev/null || true)
    mariadb-admin --no-defaults --socket="$SOCK" -uroot shutdown
    local i
    for i in $(seq 1 60); do
        if [ -z "$pid" ] || ! kill -0 "$pid" 2>/dev/null; then break; fi
        sleep 0.5
    done
    echo "db.sh: stopped"
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    load) running || { echo "db.sh: not running" >&2; exit 1; }; load ;;
    status) if running; then echo "db.sh: running on 127.0.0.1:$DB_PORT"; else echo "db.sh: not running"; exit 1; fi ;;
    *) echo "usage: $0 start|stop|load|status" >&2; exit 2 ;;
esac
