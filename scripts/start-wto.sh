#!/bin/bash
# Starts Web Time Off on this machine's loopback address and prints its URL.
# On the first start the database is made by the product's installation code, as the native installer does it.
set -e
cd "$(dirname "$0")/.."
scripts/setup.sh
dotnet build Belveren.sln --no-restore -nologo -clp:NoSummary -v quiet
. scripts/settings.sh
. scripts/host.sh
SITE=$PWD/Belveren.WTO.UI/site
install_if_empty wto $SITE $WTO_DB Belveren.WTO/Schema/WTO.sql password
host_site wto $SITE $WTO_PORT $WTO_FASTCGI_PORT
# Notification mails go to the mail server of the system preferences (the sample data's: localhost, port 25); a
# small SMTP receiver there (Debian's aiosmtpd) writes each message that the site sends to mail.log.
[ -f /tmp/belveren-wto/smtp.pid ] && kill $(cat /tmp/belveren-wto/smtp.pid) 2>/dev/null || true
nohup /usr/bin/python3 -u -m aiosmtpd -n -l $MAIL_HOST:$MAIL_PORT > /tmp/belveren-wto/mail.log 2>&1 &
echo $! > /tmp/belveren-wto/smtp.pid
echo "Web Time Off: http://$WEB_HOST:$WTO_PORT/Login.aspx (mails sent: /tmp/belveren-wto/mail.log)"
