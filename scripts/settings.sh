# Settings shared by the scripts: where the databases and the web hosts run on this machine.
DB_HOST=127.0.0.1
DB_PORT=5432
DB_USER=belveren
DB_PASSWORD=belveren
WTO_DB=wto
RESOURCING_DB=resourcing
WTO_TEST_DB=wto_test
RESOURCING_TEST_DB=resourcing_test
