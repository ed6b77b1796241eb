# Settings shared by the scripts: where the databases and the web hosts run on this machine.
DB_HOST=127.0.0.1
DB_PORT=5432
DB_USER=belveren
DB_PASSWORD=belveren
WTO_DB=wto
RESOURCING_DB=resourcing
WTO_TEST_DB=wto_test
RESOURCING_TEST_DB=resourcing_test
# Web hosts: nginx on these loopback ports, passing pages to fastcgi-mono-server4 on the next ones.
WEB_HOST=127.0.0.1
WTO_PORT=8080
WTO_FASTCGI_PORT=9080
RESOURCING_PORT=8081
RESOURCING_FASTCGI_PORT=9081
# The SMTP receiver that start-wto.sh runs for the notification mails, where the sample system preferences send them.
MAIL_HOST=127.0.0.1
MAIL_PORT=25
