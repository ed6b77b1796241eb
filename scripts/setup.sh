#!/bin/bash
# Prepares this machine for building, testing and running the applications; safe to run again.
# Installs the Debian packages that are missing, restores the NuGet packages, starts PostgreSQL on this machine
# and creates the WTO and Resourcing databases with their user.
set -e
cd "$(dirname "$0")/.."

SUDO=""
[ "$(id -u)" = 0 ] || SUDO=sudo

PACKAGES="mono-complete mono-fastcgi-server4 nginx-light postgresql python3-aiosmtpd"
missing=""
for p in $PACKAGES; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    echo "Installing:$missing"
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $missing >/dev/null
fi

dotnet restore Belveren.sln --verbosity quiet

# The ODBC text driver that the CSV import opens its files with (a stand-in; see stubs/OdbcTextDriver).
stubs/OdbcTextDriver/install.sh

# PostgreSQL on this machine's loopback address.
cluster=$(pg_lsclusters -h | awk 'NR==1 {print $1" "$2}')
if [ -z "$cluster" ]; then
    $SUDO pg_createcluster 15 main >/dev/null
    cluster="15 main"
fi
pg_lsclusters -h | grep -q online || $SUDO pg_ctlcluster $cluster start

. scripts/settings.sh
if [ "$(id -u)" = 0 ]; then AS_POSTGRES="runuser -u postgres --"; else AS_POSTGRES="sudo -u postgres"; fi
psql_admin() { $AS_POSTGRES psql -qtA -v ON_ERROR_STOP=1 -c "$1"; }
if [ "$(psql_admin "SELECT 1 FROM pg_roles WHERE rolname='$DB_USER'")" != 1 ]; then
    psql_admin "CREATE ROLE $DB_USER LOGIN PASSWORD '$DB_PASSWORD'"
fi
for db in $WTO_DB $RESOURCING_DB $WTO_TEST_DB $RESOURCING_TEST_DB; do
    if [ "$(psql_admin "SELECT 1 FROM pg_database WHERE datname='$db'")" != 1 ]; then
        psql_admin "CREATE DATABASE $db OWNER $DB_USER"
    fi
done
