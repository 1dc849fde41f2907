#!/usr/bin/env bash
# Installs the Debian packages the build, the tests and the start need, when missing.
set -e
PACKAGES="mono-complete mariadb-server nginx mono-fastcgi-server4 unixodbc unixodbc-dev libsqliteodbc sqlite3 gcc curl xvfb xauth"
missing=""
for p in $PACKAGES; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi
