#!/usr/bin/env bash
# Installs what the build, the programs and the tests need (as root, from Debian's packages),
# starts PostgreSQL and creates the Importer's database and its schema.
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-complete libgdiplus xvfb xauth postgresql"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
if [ -z "$(su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'importer'\"")" ]; then
    su postgres -c "psql -q -c \"CREATE ROLE importer LOGIN PASSWORD 'importer'\""
fi
if [ -z "$(su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'importer'\"")" ]; then
    su postgres -c "createdb -O importer importer"
fi
PGPASSWORD=importer PGOPTIONS='--client-min-messages=warning' \
    psql -h localhost -U importer -d importer -q -v ON_ERROR_STOP=1 -f 002_Importer/schema.sql
