#!/bin/bash
# Stand-in for the Microsoft Text Driver (*.txt; *.csv), the Windows ODBC driver that
# cannot be had on this Debian/Mono machine; written from this project's calls (the CSV
# imports' ValidateFile). This script installs it, and is safe to run again:
#  - installs the Debian packages it needs when missing (unixODBC and its headers, gcc),
#  - builds textdriver.c into /usr/local/lib/odbc/libodbctextstandin.so,
#  - registers that library with unixODBC in /etc/odbcinst.ini under the driver name
#    "Microsoft Text Driver (*.txt; *.csv)", which is what the connection strings ask for.
set -e
cd "$(dirname "$0")"

NAME='Microsoft Text Driver (*.txt; *.csv)'
LIBDIR=/usr/local/lib/odbc
LIB=$LIBDIR/libodbctextstandin.so
INI=/etc/odbcinst.ini

SUDO=""
[ "$(id -u)" = 0 ] || SUDO=sudo

missing=""
for p in unixodbc unixodbc-dev gcc libc6-dev; do
    dpkg -s "$p" 2>/dev/null | grep -q '^Status:.* installed' || missing="$missing $p"
done
if [ -n "$missing" ]; then
    echo "Installing:$missing"
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $missing >/dev/null
fi

# Build beside the target, then move it into place, so a process that has the old
# library loaded keeps its copy.
$SUDO mkdir -p "$LIBDIR"
tmp=$($SUDO mktemp "$LIBDIR/.build.XXXXXX")
trap '$SUDO rm -f "$tmp"' EXIT
$SUDO gcc -shared -fPIC -O2 -Wall -o "$tmp" textdriver.c
$SUDO chmod 644 "$tmp"
$SUDO mv -f "$tmp" "$LIB"

# Register the driver: drop any earlier entry of the same name, then add ours.
entry="[$NAME]
Description=Stand-in for the Microsoft Text Driver (stubs/OdbcTextDriver)
Driver=$LIB"
current=$(cat "$INI" 2>/dev/null || true)
others=$(printf '%s\n' "$current" | awk -v head="[$NAME]" '/^[ \t]*\[/ { skip = ($0 == head) } !skip')
if [ -n "$others" ]; then new="$others"$'\n\n'"$entry"; else new="$entry"; fi
if [ "$new" != "$current" ]; then
    printf '%s\n' "$new" | $SUDO tee "$INI.tmp" >/dev/null
    $SUDO chmod 644 "$INI.tmp"
    $SUDO mv -f "$INI.tmp" "$INI"
fi
echo "ODBC driver '$NAME' installed: $LIB"
