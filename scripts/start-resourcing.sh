#!/bin/bash
# Starts Resourcing on this machine's loopback address and prints its URL.
# On the first start the database is made by the product's installation code (its BridgeEntry), as the installer does it.
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
dotnet build Belveren.sln --no-restore -nologo -clp:NoSummary -v quiet
. scripts/settings.sh
. scripts/host.sh
SITE=$PWD/009_BelverenResourcing/site
CONNECTION="Host=$DB_HOST;Port=$DB_PORT;Username=$DB_USER;Password=$DB_PASSWORD;Database=$RESOURCING_DB"
tables=$(PGPASSWORD=$DB_PASSWORD psql -h $DB_HOST -U $DB_USER -d $RESOURCING_DB -tAc "SELECT count(*) FROM information_schema.tables WHERE table_schema = 'public'")
if [ "$tables" = 0 ]; then
    LANG=en_US.UTF-8 mono tools/InstallerHost/bin/Debug/InstallerHost.exe resourcing $SITE 009_BelverenResourcing/Schema/Resourcing.sql PostgreSQL "$CONNECTION" sample
fi
host_site resourcing $SITE $RESOURCING_PORT $RESOURCING_FASTCGI_PORT
echo "Resourcing: http://$WEB_HOST:$RESOURCING_PORT/Login.aspx"
