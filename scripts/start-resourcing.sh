#!/bin/bash
# Starts Resourcing on this machine's loopback address and prints its URL.
# On the first start the database is made by the product's installation code (its BridgeEntry), as the installer does it.
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
dotnet build Belveren.sln --no-restore -nologo -clp:NoSummary -v quiet
. scripts/settings.sh
. scripts/host.sh
SITE=$PWD/Belveren.Resourcing.UI/site
install_if_empty resourcing $SITE $RESOURCING_DB Belveren.Resourcing.UI/Schema/Resourcing.sql sample
host_site resourcing $SITE $RESOURCING_PORT $RESOURCING_FASTCGI_PORT
echo "Resourcing: http://$WEB_HOST:$RESOURCING_PORT/Login.aspx"
