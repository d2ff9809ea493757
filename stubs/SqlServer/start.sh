#!/usr/bin/env bash
# Stand-in for SQL Server (the program's database server): installs PostgreSQL from Debian if it is
# missing, starts it on localhost, recreates the database and loads db/*.sql in order.
# Connection string: Host=localhost;Database=cotizador;Username=cotizador;Password=cotizador
set -euo pipefail
base=cotizador
usuario=cotizador
clave=cotizador
export PGOPTIONS="-c client_min_messages=warning"
shopt -s nullglob
raiz="$(cd "$(dirname "$0")/../.." && pwd)"

if ! ls /usr/lib/postgresql/*/bin/pg_ctl >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
version="$(ls /usr/lib/postgresql | sort -V | tail -1)"
if ! pg_lsclusters -h | grep -q "^$version main"; then
    pg_createcluster "$version" main >/dev/null
fi
if ! pg_lsclusters -h | grep -q "^$version main .* online"; then
    pg_ctlcluster "$version" main start
fi
until pg_isready -q -h localhost; do sleep 0.5; done

como_postgres() { runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
como_postgres -c "DO \$\$ BEGIN
  IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$usuario') THEN CREATE ROLE $usuario LOGIN; END IF;
END \$\$;" -c "ALTER ROLE $usuario WITH LOGIN PASSWORD '$clave'"
# Dates as text are read day first, as the program writes them (dd/mm/yyyy).
como_postgres -c "DROP DATABASE IF EXISTS $base WITH (FORCE)" -c "CREATE DATABASE $base OWNER $usuario" \
    -c "ALTER DATABASE $base SET datestyle TO 'ISO, DMY'"

for archivo in "$raiz"/db/*.sql; do
    PGPASSWORD="$clave" psql -q -v ON_ERROR_STOP=1 -h localhost -U "$usuario" -d "$base" -f "$archivo" >/dev/null
done
echo "PostgreSQL $version: Host=localhost;Database=$base;Username=$usuario;Password=$clave"
